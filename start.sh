#!/usr/bin/env bash
# Builds the app, starts the server stand-in in the background on this machine, runs the phone host in the
# foreground on the app's first page, and stops the server when the host ends.
set -euo pipefail
cd "$(dirname "$0")"
PORT="${S360_PORT:-5080}"
dotnet build stubs/PhoneHost -nologo -v q
dotnet build stubs/Server -nologo -v q
dotnet stubs/Server/bin/Debug/net10.0/S360Server.dll "$PORT" > server.log 2>&1 &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
export S360_DIRECTORY_URL="http://127.0.0.1:$PORT"
export S360_FILES_DIR="${S360_FILES_DIR:-$PWD/files}"
export S360_SETTINGS_FILE="${S360_SETTINGS_FILE:-$S360_FILES_DIR/settings.json}"
sleep 2
dotnet stubs/PhoneHost/bin/Debug/net10.0/PhoneHost.dll
