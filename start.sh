#!/usr/bin/env bash
# Starts the server stand-ins on loopback and the game; type the host's commands (README) at its prompt.
# Options are passed to the servers (e.g. --refuse-login). Server output goes to servers.log.
set -e
cd "$(dirname "$0")"
dotnet build host/Host.csproj -v q -nologo
dotnet build stubs/Servers/Servers.csproj -v q -nologo
dotnet stubs/Servers/bin/Debug/net10.0/Servers.dll "$@" > servers.log 2>&1 &
servers=$!
trap 'kill $servers 2>/dev/null' EXIT
sleep 1
# The game's center address is a fixed remote name; the proxy setting sends it to the local stand-in.
http_proxy=http://127.0.0.1:${CENTER_PORT:-8003} dotnet host/bin/Debug/net10.0/Host.dll
