#!/bin/bash
# すべてをビルドし、テストを Mono (Xvfb 上) で実行します。最後に "N passed, N failed" を出力します。
set -uo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
cd "$root"
dotnet build EvreMex.sln -nologo -v q 2>&1 | grep -E "error|Build succeeded|Time Elapsed" ; [ "${PIPESTATUS[0]}" = 0 ] || { echo "0 passed, 1 failed"; exit 1; }
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
out=$(mktemp -d)
export LANG=C.UTF-8 MONO_IOMAP=all
# 設定ファイル (configure.xml, shortcut.xml, login.xml) はテスト用の一時フォルダへ
export XDG_CONFIG_HOME="$out/config" XDG_DATA_HOME="$out/data"
# Firebird の組み込みエンジンのロックファイルもこの実行だけのものにします (他のプロセスの古いロックに左右されない)
export FIREBIRD_LOCK="$out/fblock"
mkdir -p "$FIREBIRD_LOCK"
# 音の出ない機械では Mono の SystemSounds (InputBox, MessageBox) が鳴らし終わらずに CPU を使い続け、
# 後のテストのタイマーやダイアログを止めるので、既定の出力を ALSA の null にします
printf '</usr/share/alsa/alsa.conf>\npcm.!default { type null }\n' > "$out/asound.conf"
export ALSA_CONFIG_PATH="$out/asound.conf"
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" tests/EvreMex.Tests/bin/Debug/EvreMex.Tests.dll -noshadow -noappdomain -parallel none -xml "$out/result.xml" "$@"
rc=$?
python3 - "$out/result.xml" <<'PY'
import sys, xml.etree.ElementTree as ET
try:
    a = ET.parse(sys.argv[1]).getroot().find('assembly')
    p, f, s = int(a.get('passed')), int(a.get('failed')) + int(a.get('errors', 0)), int(a.get('skipped'))
except Exception:
    p, f, s = 0, 1, 0
print("%d passed, %d failed%s" % (p, f, ", %d skipped" % s if s else ""))
sys.exit(1 if f or not p else 0)
PY
prc=$?
[ $rc = 0 ] && [ $prc = 0 ]
