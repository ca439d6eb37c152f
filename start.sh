#!/usr/bin/env bash
# Builds RalraRia and starts it under Mono, with the score-server stand-in on 127.0.0.1 as its
# HTTP proxy; the stand-in stops when the game ends.
set -e
cd "$(dirname "$0")"
dotnet build src/RalraRia/RalraRia.csproj -nologo -v q
python3 stubs/scoreserver.py 8765 &
server=$!
trap 'kill $server' EXIT
export http_proxy=http://127.0.0.1:8765 MONO_IOMAP=all
mono src/RalraRia/bin/Debug/net48/RalraRia.exe
