#!/usr/bin/env bash
# Stand-in for the CmsConnectGateway device's script: gatewayReboot.sh DELAY
# returns at once; DELAY seconds later the stand-in's sshd goes down, and comes back 10 seconds later
if [ $# -ne 1 ] || [[ ! $1 =~ ^[0-9]+$ ]]; then echo "gatewayReboot.sh: bad arguments: $*" >&2; exit 1; fi
run=/run/gateway-standin
setsid bash -c 'sleep "$1"; kill "$(cat "$2/sshd.pid")"; sleep 10; /usr/sbin/sshd -f "$2/sshd_config"' \
  gateway-standin-reboot "$1" "$run" < /dev/null > /dev/null 2>&1 &
