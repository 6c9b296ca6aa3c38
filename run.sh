#!/usr/bin/env bash
# Starts the GameServer stand-in in the background and the player against it; Ctrl+C stops both.
# PORT (default 8080) is the stand-in's port; the player finds it through META_SERVERS.
set -e
cd "$(dirname "$0")"
PORT="${PORT:-8080}"
for project in stubs/GameServer/GameServer.csproj Player/Player.csproj; do
    log=$(dotnet build "$project" -nologo -v q) || { echo "$log"; exit 1; }
done
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$PORT" &
trap "kill $!" EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; do sleep 0.2; done
export META_SERVERS="${META_SERVERS:-http://127.0.0.1:$PORT}"
dotnet Player/bin/Debug/net10.0/Player.dll
