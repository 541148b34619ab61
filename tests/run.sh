#!/bin/bash
cd "$(dirname "$0")/.."
PORT=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
B=http://127.0.0.1:$PORT
jar=$(mktemp)
log=$(mktemp)
rm -f src/App_Data/Tickets.db
PORT=$PORT ./run.sh > "$log" 2>&1 &
trap 'kill $!; rm -f "$jar" "$log"' EXIT
for i in $(seq 180); do curl -sf -o /dev/null "$B/" && break; sleep 1; done
curl -sf -o /dev/null "$B/" || { cat "$log"; exit 1; }

passed=0
failed=0
check() { if "${@:2}"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $1"; fi; }
has() { local text=$1; shift; for n in "$@"; do grep -qF -- "$n" <<< "$text" || return 1; done; }
get() { curl -s -b "$jar" -c "$jar" "$B$1" "${@:2}"; }
summary() { get "/TicketSuperUser/TicketSuperUser/getTicketAnalyticsDet?type=$1&ID=1&from=2026-01-01&to=2026-12-31" | python3 -c '
import json, sys
t, s, n = json.load(sys.stdin)
print([r["ticket_id"] for r in t], [(r["status_id"], r["type"], r["count"]) for r in s], n[0]["Name"], sorted(t[0]))'; }

P='/TicketSuperUser/TicketSuperUser/TicketAnalyticsDet?type=1&ID=1&from=2026-01-01&to=2026-12-31'
R='%2FTicketSuperUser%2FTicketSuperUser%2FTicketAnalyticsDet%3Ftype%3D1%26ID%3D1%26from%3D2026-01-01%26to%3D2026-12-31'
KEYS="['Aging', 'Assignee', 'Group', 'Requested', 'Requester', 'Status', 'TPriority', 'brand_name', 'last_status', 'subject', 'ticket_id']"

check "guard sends to sign-in with returnUrl" [ "$(get "$P" -o /dev/null -w '%{redirect_url}')" = "$B/?returnUrl=$R" ]
check "wrong password refused" has "$(get / -d 'userName=asha&password=wrong')" "Invalid user name or password"
check "sign-in returns to returnUrl" [ "$(get "/?returnUrl=$R" -d 'userName=asha&password=asha123' -o /dev/null -w '%{redirect_url}')" = "$B$P" ]
check "page renders its values and the user" has "$(get "$P")" \
    'type: parseInt(1), ID: 1, from: "2026-01-01",to:"2026-12-31"' '>asha rao <' 'onclick="getdefault();"'
check "assignee tickets, counts and name" [ "$(summary 1)" = "[1, 2, 3, 6] [(1, 'Open', 2), (2, 'Pending', 1), (4, 'Closed', 1)] Asha Rao $KEYS" ]
check "group tickets, counts and name" [ "$(summary 2)" = "[1, 2, 4, 7] [(1, 'Open', 2), (2, 'Pending', 1), (3, 'Solved', 1)] Billing $KEYS" ]
check "dashboard form opens the page" has "$(get /TicketSuperUser/TicketSuperUser/Home)" \
    'action="/TicketSuperUser/TicketSuperUser/TicketAnalyticsDet"' 'name="type"' 'name="ID"' 'name="from"' 'name="to"'
check "ticket opens from its base64 id" has "$(get /TicketSuperUser/TicketSuperUser/ViewTicket/Mw==)" "Ticket #3" "Wrong bill amount" "Asha Rao"
check "unknown ticket is 404" [ "$(get /TicketSuperUser/TicketSuperUser/ViewTicket/OTk= -o /dev/null -w '%{http_code}')" = 404 ]
C=/TicketSuperUser/Home/ChangePassword
check "wrong current password refused" has "$(get $C -d 'currentPassword=wrong&newPassword=new1&confirmPassword=new1')" "The current password is wrong"
check "differing confirmation refused" has "$(get $C -d 'currentPassword=asha123&newPassword=new1&confirmPassword=new2')" "confirmation differ"
check "password changed" has "$(get $C -d 'currentPassword=asha123&newPassword=new1&confirmPassword=new1')" "Your password has been changed"
check "no password is stored as given" [ "$(sqlite3 src/App_Data/Tickets.db "select count(*) from users where password in ('asha123', 'vikram123', 'new1')")" = 0 ]
get /TicketSuperUser/Home/Login -o /dev/null
check "sign-out ends the session" [ "$(get "$P" -o /dev/null -w '%{http_code}')" = 302 ]
check "change password needs sign-in" [ "$(get $C -o /dev/null -w '%{redirect_url}')" = "$B/?returnUrl=%2FTicketSuperUser%2FHome%2FChangePassword" ]
check "old password no longer signs in" has "$(get / -d 'userName=asha&password=asha123')" "Invalid user name or password"
check "new password signs in to the dashboard" [ "$(get / -d 'userName=asha&password=new1' -o /dev/null -w '%{redirect_url}')" = "$B/TicketSuperUser/TicketSuperUser/Home" ]

echo "$passed passed, $failed failed"
[ $failed = 0 ]
