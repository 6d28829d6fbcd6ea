-- The site's database: the tables of Mono's SqliteMembershipProvider and SqliteRoleProvider,
-- the Student records that the pages keep through the SQL Server stand-in, and the administrator.
CREATE TABLE Users (
    pId GUID NOT NULL PRIMARY KEY,
    Username TEXT NOT NULL,
    ApplicationName TEXT NOT NULL,
    Email TEXT,
    Comment TEXT,
    Password TEXT NOT NULL,
    PasswordQuestion TEXT,
    PasswordAnswer TEXT,
    IsApproved INTEGER,
    LastActivityDate DATETIME,
    LastLoginDate DATETIME,
    LastPasswordChangedDate DATETIME,
    CreationDate DATETIME,
    IsLockedOut INTEGER,
    LastLockedOutDate DATETIME,
    FailedPasswordAttemptCount INTEGER,
    FailedPasswordAttemptWindowStart DATETIME,
    FailedPasswordAnswerAttemptCount INTEGER,
    FailedPasswordAnswerAttemptWindowStart DATETIME
);
CREATE TABLE Roles (Rolename TEXT NOT NULL, ApplicationName TEXT NOT NULL, PRIMARY KEY (Rolename, ApplicationName));
CREATE TABLE UsersInRoles (Username TEXT NOT NULL, Rolename TEXT NOT NULL, ApplicationName TEXT NOT NULL, PRIMARY KEY (Username, Rolename, ApplicationName));
CREATE TABLE Student (
    UserId GUID NOT NULL PRIMARY KEY,
    FirstName TEXT,
    LastName TEXT,
    DateofBirth TEXT,
    Gender TEXT,
    Generation TEXT,
    Address TEXT
);
-- Membership.DeleteUser(name, true) deletes only the Users row: the related data goes with it here.
CREATE TRIGGER UsersDeleted AFTER DELETE ON Users
BEGIN
    DELETE FROM Student WHERE UserId = OLD.pId;
    DELETE FROM UsersInRoles WHERE Username = OLD.Username AND ApplicationName = OLD.ApplicationName;
END;

INSERT INTO Roles VALUES ('Administrator', '/'), ('Student', '/');
-- admin / admin123, hashed with the machineKey's validationKey in Web.config
INSERT INTO Users (pId, Username, ApplicationName, Email, Password, IsApproved, LastActivityDate, LastPasswordChangedDate, CreationDate, IsLockedOut, LastLockedOutDate, FailedPasswordAttemptCount, FailedPasswordAttemptWindowStart, FailedPasswordAnswerAttemptCount, FailedPasswordAnswerAttemptWindowStart)
VALUES (X'9DA17961D295DC4FB6230005DD0923B8', 'admin', '/', 'admin@localhost', 'AK2JuCBb52sQqC/ukp+eYKDawEQ=', 1, '2026-01-01 00:00:00', '2026-01-01 00:00:00', '2026-01-01 00:00:00', 0, '2026-01-01 00:00:00', 0, '2026-01-01 00:00:00', 0, '2026-01-01 00:00:00');
INSERT INTO UsersInRoles VALUES ('admin', 'Administrator', '/');
