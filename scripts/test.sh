#!/bin/bash
# Starts the site on a freshly made database, runs the tests against it, then stops the servers.
set -e
cd "$(dirname "$0")/.."
bash scripts/start.sh --fresh
trap 'pkill -f logs/nginx.conf; pkill -f fastcgi-mono-server4.exe' EXIT
dotnet test tests -nologo
