#!/usr/bin/env bash
# Starts Azurite's blob service (npm azurite, pinned in tools/package.json; installed here on first use) on
# 127.0.0.1:10000 in the background, keeping its data in the folder given (default: .azurite at the repository root),
# waits until it listens, and prints its process id (nothing when an Azurite already listens there).
set -euo pipefail
tools="$(cd "$(dirname "$0")" && pwd)"
location="${1:-$tools/../.azurite}"
listening() { (exec 3<>/dev/tcp/127.0.0.1/10000) 2>/dev/null; }
if listening; then exit 0; fi
[ -x "$tools/node_modules/.bin/azurite-blob" ] || npm install --prefix "$tools" --no-package-lock --no-audit --no-fund --silent >&2
mkdir -p "$location"
"$tools/node_modules/.bin/azurite-blob" --blobHost 127.0.0.1 --blobPort 10000 --silent --skipApiVersionCheck --location "$location" >/dev/null 2>&1 &
pid=$!
for _ in $(seq 120); do
  if listening; then echo "$pid"; exit 0; fi
  kill -0 "$pid" 2>/dev/null || break
  sleep 0.5
done
echo "Azurite did not start on 127.0.0.1:10000" >&2
kill "$pid" 2>/dev/null || true
exit 1
