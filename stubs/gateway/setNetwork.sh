#!/usr/bin/env bash
# Stand-in for the CmsConnectGateway device's script: setNetwork.sh DHCP | IP/CIDR [GATEWAY]
cd "$(dirname "$0")" || exit 1
ip='((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)'
if [ $# -eq 1 ] && [ "$1" = DHCP ]; then
  echo DHCP > state/network; rm -f state/gateway
elif [ $# -ge 1 ] && [ $# -le 2 ] && [[ $1 =~ ^$ip/([0-9]|[12][0-9]|3[0-2])$ ]] && [[ ${2-0.0.0.0} =~ ^$ip$ ]]; then
  echo "$1" > state/network
  if [ $# -eq 2 ]; then echo "$2" > state/gateway; else rm -f state/gateway; fi
else
  echo "setNetwork.sh: bad arguments: $*" >&2; exit 1
fi
