#!/usr/bin/env bash
# Runs one report pass of otoreporter with what it needs from stubs/: MariaDB with both schemas loaded
# (stubs/mariadb.sh) and the web site's stand-in (stubs/web.py), which prints the posts it gets.
set -euo pipefail
cd "$(dirname "$0")/.."
bash stubs/mariadb.sh
dotnet build src/otoreporter.csproj -o build -v q -nologo >/dev/null
python3 stubs/web.py build/otoreporter.ini &
web=$!
trap 'kill $web' EXIT
sleep 1
dotnet build/otoreporter.dll
