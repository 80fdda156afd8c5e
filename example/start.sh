#!/usr/bin/env bash
# Starts the game's server replacement (stubs/server) on this machine and the example player; the player reads
# commands from standard input. Arguments go to the player (--data <dir>, --save <dir>). The server stops with the player.
set -euo pipefail
cd "$(dirname "$0")/.."
out="${TMPDIR:-/tmp}/games-graphics-media-build"
dotnet build stubs/server/Server.csproj --artifacts-path "$out" -nologo -v q -clp:ErrorsOnly >&2
dotnet build example/Example.csproj --artifacts-path "$out" -nologo -v q -clp:ErrorsOnly >&2
dotnet "$out/bin/Server/debug/Server.dll" >&2 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/${GAME_SERVER_PORT:-5080}) 2>/dev/null && break; sleep 0.2; done
dotnet "$out/bin/Example/debug/Example.dll" "$@"
