#!/usr/bin/env bash
# Stand-in for the CmsConnectGateway device's script: setDnsSuffix.sh [suffix,suffix,...] (no argument: no suffix)
cd "$(dirname "$0")" || exit 1
if [ $# -eq 0 ] || { [ $# -eq 1 ] && [ -z "$1" ]; }; then
  rm -f state/suffix
elif [ $# -eq 1 ] && [[ $1 =~ ^[^,[:space:]]+(,[^,[:space:]]+)*$ ]]; then
  echo "${1//,/ }" > state/suffix
else
  echo "setDnsSuffix.sh: bad arguments: $*" >&2; exit 1
fi
