#!/usr/bin/env bash
# Builds the site and serves it at http://127.0.0.1:8080/ until stopped (Ctrl+C): the SQL Server stand-in
# on 127.0.0.1:14330, fastcgi-mono-server4 for src/ on 127.0.0.1:9000, and nginx in front of it.
set -e
cd "$(dirname "$0")"
dotnet build src/Site.csproj -nologo -v q
mkdir -p stubs/SqlServer/bin
mcs -r:Mono.Data.Sqlite.dll -r:System.Data.dll -out:stubs/SqlServer/bin/SqlServer.exe stubs/SqlServer/SqlServer.cs
[ -f src/App_Data/Site.db ] || sqlite3 src/App_Data/Site.db < src/App_Data/Site.sql
trap 'kill $(jobs -p) 2>/dev/null' EXIT
mono stubs/SqlServer/bin/SqlServer.exe src/App_Data/Site.db 14330 &
fastcgi-mono-server4 /applications=/:"$PWD/src/" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD/" -c nginx.conf &
echo "Serving http://127.0.0.1:8080/ (Ctrl+C stops it)"
wait
