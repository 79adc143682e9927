#!/bin/bash
# EvreMex をビルドして動かすための Debian パッケージと Firebird (組み込みとサーバ) を入れます。root で実行します。
set -euo pipefail
export DEBIAN_FRONTEND=noninteractive
here=$(cd "$(dirname "$0")" && pwd)
for i in 1 2 3 4 5; do apt-get update -qq && break || sleep 15; done
for i in 1 2 3 4 5; do
  apt-get install -y -qq --no-install-recommends \
    mono-complete xvfb xauth gcc make libc6-dev duktape-dev libduktape207 libx11-dev zenity xdotool kakasi xdg-utils fonts-dejavu-core \
    && break || sleep 15
done
bash "$here/setup-firebird.sh"
