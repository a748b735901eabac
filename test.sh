#!/bin/bash
# The one test command: installs what is missing, builds, starts a private MariaDB on 127.0.0.1,
# runs every test assembly under Mono with xunit.console and prints "N passed, N failed".
set -u
cd "$(dirname "$0")"

missing=""
for p in mono-devel libgdiplus xvfb xauth mariadb-server libsqlite3-0; do
    dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
    apt-get update -q >/dev/null && DEBIAN_FRONTEND=noninteractive apt-get install -y -q $missing >/dev/null || exit 1
fi

# name of the test project, and whether it needs a display (WinForms)
TESTS="EVDANO.DAC.Tests:no EVDANO.Controls.Win.Tests:yes"
for p in $(for t in $TESTS; do echo "tests/${t%%:*}"; done) examples/DacExample examples/ControlsExample; do
    dotnet build "$p" -c Release -v q -nologo -clp:ErrorsOnly || exit 1
done

DBDIR=$(mktemp -d)
PORT=${EVDANO_MYSQL_PORT:-33917}
mariadb-install-db --user=root --datadir="$DBDIR" --auth-root-authentication-method=normal >/dev/null 2>&1 || exit 1
mariadbd --user=root --datadir="$DBDIR" --socket="$DBDIR/sock" --port="$PORT" --bind-address=127.0.0.1 \
    --log-error="$DBDIR/err.log" >/dev/null 2>&1 &
DBPID=$!
trap 'kill $DBPID 2>/dev/null; wait $DBPID 2>/dev/null; rm -rf "$DBDIR"' EXIT
for i in $(seq 60); do
    mariadb -S "$DBDIR/sock" -uroot -e "select 1" >/dev/null 2>&1 && break
    sleep 1
done
mariadb -S "$DBDIR/sock" -uroot -e "create database evdano_test;
    create user 'evdano'@'127.0.0.1' identified by 'evdano';
    grant all on evdano_test.* to 'evdano'@'127.0.0.1';" || exit 1
export EVDANO_MYSQL="server=127.0.0.1;port=$PORT;user id=evdano;password=evdano;database=evdano_test;SslMode=None"

RUNNER=~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
passed=0; failed=0
for t in $TESTS; do
    name=${t%%:*}
    dll="tests/$name/bin/Release/net48/$name.dll"
    if [ "${t##*:}" = yes ]; then
        out=$(xvfb-run -a mono "$RUNNER" "$dll" -noshadow 2>&1)
    else
        out=$(mono "$RUNNER" "$dll" -noshadow 2>&1)
    fi
    echo "$out"
    line=$(echo "$out" | grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+" | tail -1)
    if [ -z "$line" ]; then failed=$((failed + 1)); continue; fi
    total=$(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/')
    errors=$(echo "$line" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
    fails=$(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
    skipped=$(echo "$line" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
    passed=$((passed + total - fails - skipped))
    failed=$((failed + fails + errors))
done
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ] && [ "$passed" -gt 0 ]
