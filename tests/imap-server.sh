#!/usr/bin/env bash
# The IMAP server for runs and tests: Debian's dovecot on 127.0.0.1:993 (implicit TLS), with a certificate for
# `localhost` signed by a CA that this script makes and adds to the system's and Mono's trusted roots.
# Each user's mailbox is built afresh from tests/data/mail/<Folder>/*.eml (INBOX and one more folder).
# Usage: tests/imap-server.sh start|stop        (needs root: port 993, the trust store)
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
run=${IMAP_RUN_DIR:-/tmp/mailbackup-imap}
password=${IMAP_PASSWORD:-secret}
users="testuser@aol.com deleteuser@aol.com resumeuser@aol.com testuser@gmail.com"

stop() {
    [ -f "$run/dovecot.conf" ] && doveadm -c "$run/dovecot.conf" stop 2>/dev/null || true
    pkill -f "dovecot -c $run/dovecot.conf" 2>/dev/null || true
}

certificates() {
    mkdir -p "$run/ssl"
    local ca=/usr/local/share/ca-certificates/mailbackup-test-ca.crt
    if [ ! -f "$run/ssl/ca.key" ] || [ ! -f "$ca" ] || ! cmp -s "$run/ssl/ca.crt" "$ca"; then
        openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=MailBackup test CA" \
            -keyout "$run/ssl/ca.key" -out "$run/ssl/ca.crt" 2>/dev/null
        openssl req -newkey rsa:2048 -nodes -subj "/CN=localhost" \
            -keyout "$run/ssl/server.key" -out "$run/ssl/server.csr" 2>/dev/null
        printf 'subjectAltName=DNS:localhost,IP:127.0.0.1\nextendedKeyUsage=serverAuth\n' > "$run/ssl/ext.cnf"
        openssl x509 -req -in "$run/ssl/server.csr" -CA "$run/ssl/ca.crt" -CAkey "$run/ssl/ca.key" \
            -CAcreateserial -days 3650 -extfile "$run/ssl/ext.cnf" -out "$run/ssl/server.crt" 2>/dev/null
        cp "$run/ssl/ca.crt" "$ca"
        update-ca-certificates >/dev/null 2>&1
        cert-sync --quiet /etc/ssl/certs/ca-certificates.crt >/dev/null 2>&1 || cert-sync /etc/ssl/certs/ca-certificates.crt >/dev/null
    fi
}

mailboxes() {
    rm -rf "$run/mail" && mkdir -p "$run/mail"
    : > "$run/passwd"
    local user folder dir n f
    for user in $users; do
        for folder in "$here"/data/mail/*/; do
            folder=$(basename "$folder")
            if [ "$folder" = INBOX ]; then dir="$run/mail/$user/Maildir"; else dir="$run/mail/$user/Maildir/.$folder"; fi
            mkdir -p "$dir/cur" "$dir/new" "$dir/tmp"
            n=0
            for f in "$here/data/mail/$folder"/*.eml; do
                n=$((n + 1))
                cp "$f" "$dir/cur/1700000000.$n.$folder:2,S"
            done
        done
        echo "$user:{PLAIN}$password:65534:65534::$run/mail/$user::" >> "$run/passwd"
    done
    chown -R 65534:65534 "$run/mail"
}

start() {
    stop
    certificates
    mailboxes
    cat > "$run/dovecot.conf" <<EOF
base_dir = $run/base
state_dir = $run/state
log_path = $run/dovecot.log
protocols = imap
listen = 127.0.0.1
ssl = required
ssl_cert = <$run/ssl/server.crt
ssl_key = <$run/ssl/server.key
auth_mechanisms = plain login
disable_plaintext_auth = no
passdb {
  driver = passwd-file
  args = scheme=PLAIN username_format=%u $run/passwd
}
userdb {
  driver = passwd-file
  args = username_format=%u $run/passwd
}
mail_location = maildir:~/Maildir
namespace inbox {
  inbox = yes
  separator = /
}
# each login of a test run keeps its connections until the process ends
mail_max_userip_connections = 100
service imap-login {
  inet_listener imap {
    port = 0
  }
  inet_listener imaps {
    port = 993
    ssl = yes
  }
}
EOF
    mkdir -p "$run/base" "$run/state"
    # the daemon keeps no handle on the caller's output (it logs to log_path), so a pipe reading this script ends
    dovecot -c "$run/dovecot.conf" </dev/null >/dev/null 2>&1
    for _ in $(seq 1 50); do
        (exec 3<>/dev/tcp/127.0.0.1/993) 2>/dev/null && return 0
        sleep 0.1
    done
    echo "dovecot did not start; see $run/dovecot.log" >&2
    return 1
}

case "${1:-start}" in
    start) start ;;
    stop) stop ;;
    *) echo "usage: $0 start|stop" >&2; exit 2 ;;
esac
