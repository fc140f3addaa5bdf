#!/usr/bin/env bash
# Starts a ZooKeeper server on this machine for the tests and the example: installs Debian's
# zookeeper package when it is missing, enables TTL nodes, keeps the data in a temporary folder
# and waits until the port answers. The port comes from ZK_PORT (default 2181).
set -euo pipefail
port="${ZK_PORT:-2181}"
answers() { (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; }
if answers; then echo "A server already answers on port $port"; exit 0; fi
if [ ! -f /usr/share/java/zookeeper.jar ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y zookeeper
fi
data=$(mktemp -d)
nohup java -Dzookeeper.extendedTypesEnabled=true -cp /usr/share/java/zookeeper.jar:/etc/zookeeper/conf \
  org.apache.zookeeper.server.ZooKeeperServerMain "$port" "$data" > "$data/server.log" 2>&1 &
for _ in $(seq 1 60); do
  if answers; then echo "ZooKeeper answers on port $port (data and log in $data)"; exit 0; fi
  sleep 1
done
echo "ZooKeeper did not answer on port $port; see $data/server.log" >&2
exit 1
