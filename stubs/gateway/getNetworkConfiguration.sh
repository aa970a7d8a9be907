#!/usr/bin/env bash
# Stand-in for the CmsConnectGateway device's script: prints the network configuration that the set scripts stored
cd "$(dirname "$0")" || exit 1
value() { if [ -s "state/$1" ]; then cat "state/$1"; else echo none; fi; }
echo "IP_ADDRESS=$(cat state/network)"
echo "DEFAULT_GATEWAY=$(value gateway)"
echo "DNS_IP=$(value dns)"
echo "DNS_SUFFIX=$(value suffix)"
