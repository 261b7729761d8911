#!/usr/bin/env bash
# Starts the app on one phone: builds if needed, starts Server.exe (the replacement web service and hub) unless
# its port already answers, points the app at it and runs Device.exe with the device folder given (default ./device).
set -e
cd "$(dirname "$0")"
folder="${1:-device}"
port="${DW_PORT:-8085}"
if [ ! -f stubs/Device/bin/Debug/net48/Device.exe ] || [ ! -f stubs/Server/bin/Debug/net48/Server.exe ]; then
  dotnet build DroneAlert.sln -v q -nologo >&2
fi
if ! (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
  nohup mono stubs/Server/bin/Debug/net48/Server.exe "$port" > server.log 2>&1 < /dev/null &
  for _ in $(seq 50); do (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.1; done
fi
export DW_WS_URL="http://127.0.0.1:$port/dw_ws/dronewatcher_v480.asmx"
export DW_HUB_URL="http://127.0.0.1:$port/dw_signalr/"
exec mono stubs/Device/bin/Debug/net48/Device.exe "$folder"
