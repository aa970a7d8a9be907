#!/usr/bin/env bash
# Stand-in for the CmsConnectGateway device (not the device): starts Debian's real OpenSSH server
# on 127.0.0.1 port 22 with a login whose home holds stand-in scripts, fresh from the factory.
# Run as root. Settings (environment): GATEWAY_USER, GATEWAY_PASSWORD (default gateway / gateway),
# GATEWAY_APOD_HOST, GATEWAY_APOD_WEB_PORT (the APoD server that testConnection.sh tries, default 127.0.0.1 443).
set -euo pipefail
user=${GATEWAY_USER:-gateway}
password=${GATEWAY_PASSWORD:-gateway}
apod_host=${GATEWAY_APOD_HOST:-127.0.0.1}
apod_web_port=${GATEWAY_APOD_WEB_PORT:-443}
run=/run/gateway-standin
here=$(cd "$(dirname "$0")" && pwd)

if [ ! -x /usr/sbin/sshd ] || [ ! -x /usr/bin/sudo ]; then
  # keep the package from starting Debian's own sshd on port 22
  policy=/usr/sbin/policy-rc.d; added_policy=
  if [ ! -e "$policy" ]; then printf '#!/bin/sh\nexit 101\n' > "$policy"; chmod +x "$policy"; added_policy=1; fi
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q --no-install-recommends openssh-server sudo
  if [ -n "$added_policy" ]; then rm -f "$policy"; fi
fi

id "$user" >/dev/null 2>&1 || useradd --create-home --shell /bin/bash "$user"
echo "$user:$password" | chpasswd
echo "$user ALL=(ALL) NOPASSWD: ALL" > /etc/sudoers.d/gateway-standin
chmod 440 /etc/sudoers.d/gateway-standin

# replace a stand-in that is running, and a reboot it has pending
pkill -f gateway-standin-reboot || true
if [ -f "$run/sshd.pid" ]; then kill "$(cat "$run/sshd.pid")" 2>/dev/null || true; fi
for _ in $(seq 50); do timeout 1 bash -c 'exec 3<>/dev/tcp/127.0.0.1/22' 2>/dev/null || break; sleep 0.2; done

# a home fresh from the factory: DHCP, no DNS servers, no DNS suffixes, no proxy
home=$(getent passwd "$user" | cut -d: -f6)
case "$home" in /home/?*) ;; *) echo "stand-in gateway: $user's home $home is not under /home" >&2; exit 1 ;; esac
rm -rf "$home"
mkdir -p "$home/state"
for script in setNetwork setDnsIp setDnsSuffix getNetworkConfiguration setProxy getProxyConfiguration testConnection gatewayReboot; do
  install -m 755 "$here/$script.sh" "$home/$script.sh"
done
echo DHCP > "$home/state/network"
echo "$apod_host $apod_web_port" > "$home/state/apod"
chown "$user:" "$home"

mkdir -p "$run" /run/sshd
rm -f "$run/ssh_host_ed25519_key"*
ssh-keygen -q -t ed25519 -N '' -f "$run/ssh_host_ed25519_key"
cat > "$run/sshd_config" <<EOF
ListenAddress 127.0.0.1
Port 22
HostKey $run/ssh_host_ed25519_key
PidFile $run/sshd.pid
AllowUsers $user
PermitRootLogin no
PasswordAuthentication yes
KbdInteractiveAuthentication no
PubkeyAuthentication no
UsePAM no
EOF
/usr/sbin/sshd -f "$run/sshd_config"
for _ in $(seq 50); do
  if [ "$(timeout 1 bash -c 'exec 3<>/dev/tcp/127.0.0.1/22; head -c 4 <&3' 2>/dev/null)" = SSH- ]; then
    echo "stand-in gateway: ssh $user@127.0.0.1 (password $password)"; exit 0
  fi
  sleep 0.2
done
echo "stand-in gateway: sshd does not answer on 127.0.0.1:22" >&2
exit 1
