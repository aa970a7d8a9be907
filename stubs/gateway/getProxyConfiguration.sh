#!/usr/bin/env bash
# Stand-in for the CmsConnectGateway device's script: prints the proxy configuration that setProxy.sh stored
cd "$(dirname "$0")" || exit 1
if [ -s state/proxy ]; then echo "PROXY=$(cat state/proxy)"; else echo PROXY=none; fi
if [ -s state/noproxy ]; then echo "NO_PROXY=\"$(cat state/noproxy)\""; else echo NO_PROXY=none; fi
