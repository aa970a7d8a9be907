#!/usr/bin/env bash
# Stand-in for the CmsConnectGateway device's script: setDnsIp.sh [ip,ip,...] (no argument: no DNS server)
cd "$(dirname "$0")" || exit 1
ip='((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)'
if [ $# -eq 0 ] || { [ $# -eq 1 ] && [ -z "$1" ]; }; then
  rm -f state/dns
elif [ $# -eq 1 ] && [[ $1 =~ ^$ip(,$ip)*$ ]]; then
  echo "${1//,/ }" > state/dns
else
  echo "setDnsIp.sh: bad arguments: $*" >&2; exit 1
fi
