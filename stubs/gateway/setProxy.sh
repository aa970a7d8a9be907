#!/usr/bin/env bash
# Stand-in for the CmsConnectGateway device's script: setProxy.sh [[user:password@]address:port [noproxy,noproxy,...]]
# (no argument: no proxy)
cd "$(dirname "$0")" || exit 1
if [ $# -eq 0 ]; then
  rm -f state/proxy state/noproxy
elif [ $# -le 2 ] && [[ $1 =~ ^([^:@[:space:]]+:[^:@[:space:]]+@)?[^:@[:space:]]+:[0-9]+$ ]] && [[ ${2-} =~ ^([^,[:space:]]+(,[^,[:space:]]+)*)?$ ]]; then
  echo "$1" > state/proxy
  if [ -n "${2-}" ]; then echo "$2" > state/noproxy; else rm -f state/noproxy; fi
else
  echo "setProxy.sh: bad arguments: $*" >&2; exit 1
fi
