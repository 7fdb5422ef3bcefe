#!/usr/bin/env bash
# Starts the server stand-in on 127.0.0.1 and the game beside it; commands come from the terminal or the file given.
set -e
cd "$(dirname "$0")"
dotnet build stubs/GameServer/GameServer.csproj -v q -nologo >/dev/null
dotnet build player/Player.csproj -v q -nologo >/dev/null
export GAME_API_URL="${GAME_API_URL:-http://127.0.0.1:18080}"
export GAME_DATA_DIR="${GAME_DATA_DIR:-$PWD/.playerdata}"
if ! (echo > /dev/tcp/127.0.0.1/"${GAME_API_URL##*:}") 2>/dev/null; then
	dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll > "${GAME_SERVER_LOG:-server.log}" 2>&1 &
	trap 'kill $! 2>/dev/null' EXIT
	sleep 2
fi
dotnet player/bin/Debug/net10.0/Player.dll "$@"
