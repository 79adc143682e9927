#!/bin/bash
# EvreMex をビルドして動かすための Debian パッケージと Firebird (組み込みとサーバ) を入れます。root で実行します。
set -euo pipefail
export DEBIAN_FRONTEND=noninteractive
here=$(cd "$(dirname "$0")" && pwd)
for i in 1 2 3 4 5; do apt-get update -qq && break || sleep 15; done
for i in 1 2 3 4 5; do
  apt-get install -y -qq --no-install-recommends \
    mono-complete xvfb xauth gcc make libc6-dev duktape-dev libduktape207 libx11-dev zenity xdotool kakasi xdg-utils fonts-dejavu-core fonts-ipafont-gothic \
    cups printer-driver-cups-pdf \
    && break || sleep 15
done
bash "$here/setup-firebird.sh"
# 印刷の宛先はプリンタの代わりの CUPS の PDF プリンタ (既定)。印刷すると ~/PDF/ に PDF ができます
pgrep -x cupsd >/dev/null || /usr/sbin/cupsd
for i in $(seq 1 20); do lpstat -r >/dev/null 2>&1 && break; sleep 0.5; done
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd 2>/dev/null
lpadmin -d PDF
