#!/usr/bin/env bash
# ./run.sh      builds and starts Application Pool Manager under Mono on the stand-ins of stubs/.
# ./run.sh test builds and runs the tests under Xvfb with the same environment.
set -e
here=$(cd "$(dirname "$0")" && pwd)
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT

if [ -z "$MONO_REGISTRY_PATH" ]; then
    cp -r "$here/stubs/registry" "$tmp/registry"
    export MONO_REGISTRY_PATH="$tmp/registry"
fi
export MONO_EVENTLOG_TYPE="${MONO_EVENTLOG_TYPE:-local:$tmp/eventlog}"
export MONO_IOMAP="${MONO_IOMAP:-all}"
export commonprogramfiles="${commonprogramfiles:-$here/stubs}"
export APM_POOLS="${APM_POOLS:-$here/stubs/pools.txt}"
export PATH="$here/stubs:$PATH"

if [ "$1" = test ]; then
    xvfb-run -a dotnet test "$here/tests/APM.Tests.csproj"
else
    dotnet build "$here/src/APM.csproj"
    mono "$here/src/bin/Debug/net48/APM.exe" "$@"
fi
