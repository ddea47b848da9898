#!/usr/bin/env bash
# Posts pictures to WebForm1.aspx as start.sh serves it and checks the JPEG the answer points at.
cd "$(dirname "$0")"
work=$(mktemp -d)
bash start.sh > "$work/start.log" 2>&1 &
server=$!
trap 'kill $server; rm -rf "$work"' EXIT
page=http://127.0.0.1:8090/WebForm1.aspx
for i in $(seq 120); do curl -sf -o /dev/null $page && break; sleep 1; done
passed=0 failed=0
check() { if "${@:2}"; then passed=$((passed + 1)); echo "ok - $1"; else failed=$((failed + 1)); echo "FAIL - $1"; fi; }

# Rows go bottom-up: the first 14 are cropped, the 15th is black, then white, then red posted as
# 12-character fields (two pixels each), then a band of tokens that are not hex, then blue.
awk 'BEGIN { for (k = 0; k < 290; k++) {
    c = k < 15 ? "000000" : k < 100 ? "FFFFFF" : k < 160 ? "FF0000" : k < 220 ? "zzzzzz" : "0000FF"
    if (c == "FF0000") { for (x = 0; x < 195; x++) printf "&f%d_%d=%s%s", k, x, c, c; continue }
    printf "&f%d=%s", k, c; for (x = 1; x < 390; x++) printf ",%s", c } }' > "$work/body"
curl -s --data-binary @"$work/body" $page > "$work/answer"
src=$(grep -o 'src="[^"]*"' "$work/answer" | cut -d'"' -f2)
curl -sf "${page%/*}/$src" | djpeg > "$work/ppm"

near() { # x y r g b: that pixel of the picture is within 48 of that colour in each channel
    local got=($(od -An -tu1 -j $((15 + ($2 * 390 + $1) * 3)) -N3 "$work/ppm")) want=(${@:3}) i
    [ ${#got[@]} = 3 ] || return 1
    for i in 0 1 2; do [ $((${got[i]} - ${want[i]})) -le 48 ] && [ $((${want[i]} - ${got[i]})) -le 48 ] || return 1; done
}
check "answer begins with 390 290" grep -q '^390 290' "$work/answer"
check "img src is the picture's URL beside the page" grep -qx 'images/[-0-9a-f]*\.jpg' <<< "$src"
check "picture is a 390x276 JPEG" grep -qx '390 276' <(sed -n 2p "$work/ppm")
check "white and blue bands in place" eval 'near 195 230 255 255 255 && near 195 35 0 0 255 && near 195 66 0 0 255'
check "last posted row on top, 15th at the bottom" eval 'near 195 0 0 0 255 && near 195 275 0 0 0'
check "12-character fields give two pixels of their colour" near 195 160 255 0 0
check "tokens that are not hex come out black" near 195 100 0 0 0

# A query string on the post is not read in place of the form fields.
src=$(curl -s --data-binary @"$work/body" "$page?view=1" | grep -o 'src="[^"]*"' | cut -d'"' -f2)
curl -sf "${page%/*}/$src" | djpeg > "$work/ppm"
check "a query string leaves the posted rows in place" eval 'near 195 0 0 0 255 && near 195 275 0 0 0'
echo "$passed passed, $failed failed"
[ $failed = 0 ]
