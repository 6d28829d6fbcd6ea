-- sp_StudentRec @FirstName (an initial, or empty for all), @pg (the page index, from 0), @pgSize:
-- that page of the students whose first name starts with the initial, then how many they are.
SELECT u.Username AS NIM, s.FirstName, s.LastName, s.Generation
FROM Student s JOIN Users u ON u.pId = s.UserId
WHERE s.FirstName LIKE rtrim(@FirstName) || '%'
ORDER BY s.FirstName, s.LastName, u.Username
LIMIT @pgSize OFFSET @pg * @pgSize;
SELECT COUNT(*) FROM Student WHERE FirstName LIKE rtrim(@FirstName) || '%';
