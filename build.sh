#!/usr/bin/env bash
# Builds every part, the native stand-ins and the tests, then runs the tests under Mono.
# Usage: ./build.sh          build and test
#        ./build.sh --no-test build only
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
OUT="$PWD/out"
mkdir -p "$OUT/native"

# Native stand-ins (stubs/native/*.c -> out/native/lib<name>.so)
for c in stubs/native/*.c; do
    [ -e "$c" ] || continue
    name=$(basename "$c" .c)
    gcc -shared -fPIC -O2 -o "$OUT/native/lib$name.so" "$c" -lm
done
export LD_LIBRARY_PATH="$OUT/native${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"

dotnet build Welsaro.Nomad.sln -c Debug -nologo -v q -clp:ErrorsOnly

[ "$1" = "--no-test" ] && exit 0

# Mono's thread pool gives every registered wait (the Nomad boxes' events) a pool thread of its own and
# adds threads only slowly; ThreadPool.SetMinThreads doesn't change that, this does.
export MONO_THREADS_PER_CPU=25
PKG=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
mono "$PKG/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/Debug/net48/Welsaro.Tests.dll -noshadow -parallel none
