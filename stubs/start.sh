#!/bin/bash
# Starts the program on the stand-ins: socat makes the serial line, the radio stand-in answers on
# one end, and GARDAREL.exe finds the other through the System.Management stand-in.
# Usage: bash stubs/start.sh [VERSION]   (under xvfb-run -a where there is no desktop)
set -e
cd "$(dirname "$0")/.."
dotnet build src
dotnet build stubs/Radio
out=$PWD/src/bin/Debug/net48
run=$(mktemp -d)
mkdir "$run/ports"
# The port's caption must start with a model name that detectRadioPort accepts.
model=$(grep -o 'StartsWith("[^"]*")' src/YCE01Main.cs | head -1 | cut -d'"' -f2)
socat pty,raw,echo=0,link="$run/ports/$model" pty,raw,echo=0,link="$run/radio" &
socat_pid=$!
trap 'kill $radio_pid $socat_pid 2>/dev/null || true' EXIT
while [ ! -e "$run/radio" ] || [ ! -e "$run/ports/$model" ]; do sleep 0.1; done
LD_PRELOAD=$out/ptyserial.so mono stubs/Radio/bin/Debug/net48/Radio.exe "$run/radio" "${1:-01.00.00}" "$run/flash.bin" &
radio_pid=$!
(cd "$out" && LD_PRELOAD=$out/ptyserial.so SERIALPORT_DIR=$run/ports mono GARDAREL.exe)
echo "The radio stand-in's flash image, once written: $run/flash.bin"
