#!/usr/bin/env bash
# Starts the game: the game server stand-in on this machine and the Player, pointed at it.
#   ./start.sh          both (the server stops when the Player ends)
#   ./start.sh server   the server stand-in alone      ./start.sh game   the Player alone
set -e
cd "$(dirname "$0")"
export GAME_SERVER_HOST=127.0.0.1 GAME_SERVER_PORT="${GAME_SERVER_PORT:-5089}"
export GAME_SERVER_DATA="${GAME_SERVER_DATA:-$PWD/gameserver-data.json}"
export STREAMING_ASSETS="$PWD/StreamingAssets"
dotnet build Game.slnx -v q -nologo >&2
case "${1:-both}" in
  server) exec dotnet run --no-build --project stubs/GameServer ;;
  game) exec dotnet run --no-build --project stubs/Player ;;
  *) dotnet run --no-build --project stubs/GameServer & server=$!
     trap 'kill $server 2>/dev/null' EXIT
     sleep 1
     dotnet run --no-build --project stubs/Player ;;
esac
