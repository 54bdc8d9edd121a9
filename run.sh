#!/usr/bin/env bash
# Starts the program: Azurite (blob storage, tools/azurite.sh), then the server on http://127.0.0.1:5000; stops Azurite on exit.
# Installs Chromium first where it is missing (the PDF export prints with it: stubs/GemBox).
set -euo pipefail
cd "$(dirname "$0")"
[ -x /usr/bin/chromium ] || { apt-get update && apt-get install -y chromium; }
azurite_pid=$(tools/azurite.sh)
trap '[ -z "$azurite_pid" ] || kill "$azurite_pid"' EXIT
dotnet run --project Lorneren.DealerEval.Web.Corporate --urls http://127.0.0.1:5000 "$@"
