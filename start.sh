#!/usr/bin/env bash
# Starts the game server stand-in, then the player pointed at it (commands from standard input); stops the server at the end.
# TOYBOX_PREFS names the player's PlayerPrefs file (default playerprefs.json here), TOYBOX_USERS the server's users file
# (default gameserver-users.json here; both kept, so a second run logs the same user in), TOYBOX_API_PORT the server's port
# (default: the first free one from 18080). Asset bundles are served on 8888, where AssetBundleLoader looks.
set -euo pipefail
cd "$(dirname "$0")"
player=stubs/Player/bin/Debug/net10.0/Player.dll
server=stubs/GameServer/bin/Debug/net10.0/GameServer.dll
if [ ! -f "$player" ] || [ ! -f "$server" ] || [ -n "$(find ToyBox stubs -newer "$player" \( -name '*.cs' -o -name '*.csproj' -o -name '*.json' \) -not -path '*/bin/*' -not -path '*/obj/*' | head -1)" ]; then
  dotnet build ToyBox.sln -v q -nologo >&2
fi
listening() { (echo >"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
port=${TOYBOX_API_PORT:-18080}
while listening "$port"; do port=$((port + 1)); done
dotnet "$server" "$port" 8888 "${TOYBOX_USERS:-gameserver-users.json}" >&2 &
server_pid=$!
trap 'kill "$server_pid" 2>/dev/null || true' EXIT
for _ in $(seq 100); do
  listening "$port" && break
  kill -0 "$server_pid" 2>/dev/null || { echo "start.sh: the server stand-in did not start (is port 8888 taken?)" >&2; exit 1; }
  sleep 0.1
done
TOYBOX_API_URL="http://127.0.0.1:$port/" dotnet "$player"
