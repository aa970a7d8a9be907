#!/usr/bin/env bash
# Stand-in for the CmsConnectGateway device's script: testConnection.sh TIMEOUT
# tries, TIMEOUT seconds each, a TCP connection to the APoD web address, then to ports 500 and 4500 of the APoD server
cd "$(dirname "$0")" || exit 1
if [ $# -ne 1 ] || [[ ! $1 =~ ^[0-9]+$ ]]; then echo "testConnection.sh: bad arguments: $*" >&2; exit 1; fi
read -r host web_port < state/apod
reach() { timeout "$1" bash -c 'exec 3<>"/dev/tcp/$0/$1"' "$host" "$2" 2>/dev/null; }
if ! reach "$1" "$web_port"; then echo NO_WEB
elif ! reach "$1" 500 || ! reach "$1" 4500; then echo NO_PORTS
else echo OK
fi
