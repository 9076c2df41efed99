#!/usr/bin/env bash
# Builds the library and runs its tests (./run.sh test) or its example (./run.sh example)
# under Debian's Wine and Xvfb, which stand in for Windows here; installs them where missing.
set -euo pipefail
cd "$(dirname "$0")"
case "${1:-}" in
    test) project=tests/Win32ApiUtils.Tests.csproj; exe=Win32ApiUtils.Tests.exe ;;
    example) project=example/Win32ApiUtils.Example.csproj; exe=Win32ApiUtils.Example.exe ;;
    *) echo "usage: $0 test|example" >&2; exit 2 ;;
esac

if ! command -v wine >/dev/null || ! command -v Xvfb >/dev/null || ! dpkg -s wine32:i386 >/dev/null 2>&1 \
    || [ ! -e /usr/share/i18n/locales/zh_CN ]; then
    dpkg --add-architecture i386
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq wine wine64 wine32:i386 xvfb locales >/dev/null
fi
# The code decodes ANSI text as code page 936, so Wine runs as a Chinese Windows.
if ! locale -a | grep -qx 'zh_CN.utf8'; then
    localedef -i zh_CN -f UTF-8 zh_CN.UTF-8
fi
# A crash ends the program at once instead of waiting in the debugger.
export LANG=zh_CN.UTF-8 WINEDEBUG=-all WINEDLLOVERRIDES="winedbg.exe=d"
export WINEPREFIX="${WINEPREFIX:-$HOME/.wine-win32apiutils}"

dotnet publish "$project" -c Release -r win-x86 --self-contained -o "publish/$1" -v quiet -nologo

xvfb_pid=
if [ -z "${DISPLAY:-}" ]; then
    displayfile=$(mktemp)
    Xvfb -displayfd 1 -screen 0 1280x1024x24 -nolisten tcp >"$displayfile" 2>/dev/null &
    xvfb_pid=$!
    for _ in $(seq 100); do [ -s "$displayfile" ] && break; sleep 0.1; done
    export DISPLAY=":$(cat "$displayfile")"
    rm -f "$displayfile"
fi
finish() {
    wineserver -w || true
    if [ -n "$xvfb_pid" ]; then kill "$xvfb_pid" 2>/dev/null || true; fi
}
trap finish EXIT

# The new prefix goes without Wine's Mono and Gecko, which .NET does not need.
[ -d "$WINEPREFIX" ] || WINEDLLOVERRIDES="mscoree,mshtml=" wineboot -i >/dev/null 2>&1 || true
wineserver -w
status=0
wine "publish/$1/$exe" || status=$?
exit "$status"
