#!/bin/bash
# Starts the SQL Server and Jira stand-ins, then the program; stops the stand-ins when it closes.
set -e
cd "$(dirname "$0")"
dotnet build src -nologo -v q
python3 stubs/sqlserver/sqlserver.py --port 14330 --data data &
SQL=$!
python3 stubs/jira/jira.py --port 18080 &
JIRA=$!
trap 'kill $SQL $JIRA' EXIT
for i in $(seq 50); do (echo > /dev/tcp/127.0.0.1/14330) 2>/dev/null && break; sleep 0.2; done
cd src/bin/Debug/net48
LANG=es_CL.UTF-8 mono Sistema_PostVenta.exe
