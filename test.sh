#!/usr/bin/env bash
# Starts the site as start.sh does, checks its pages and Ajax actions over HTTP, then stops it.
cd "$(dirname "$0")"
./start.sh & site=$!
trap 'kill $site; wait' EXIT
site_url=http://127.0.0.1:8080
for i in $(seq 120); do
    curl -sf -o /dev/null "$site_url/Ajax/Ajax.aspx" && break
    kill -0 $site 2>/dev/null || break
    sleep 1
done
passed=0 failed=0
check() {
    if [[ "$2" == *"$3"* ]]; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL $1: $2"; fi
}
ajax() {
    curl -s "$site_url/Ajax/Ajax.aspx?$1"
}
p=test$$_
check "add text" "$(ajax "action=additem&itemType=text&key=${p}a&value=hello")" '{"code":1,"data":null,"message":"添加成功"}'
check "add user" "$(ajax "action=additem&itemType=user&key=${p}b&value=bob")" '"code":1,'
list=$(ajax "action=getcaches&key=$p")
check "list total" "$list" '{"code":2,'
check "list text" "$list" "{\"Key\":\"${p}a\",\"Value\":\"hello\",\"Type\":\"System.String\"}"
check "list user" "$list" '"Value":{"Name":"bob"}'
redis-cli set ${p}c "plain text" >/dev/null
check "other client's text" "$(ajax "action=getcaches&key=${p}c")" '"Value":"plain text"'
redis-cli set ${p}e "$(printf '[%.0s' {1..100})$(printf ']%.0s' {1..100})" >/dev/null
check "unserializable value" "$(curl -s -w ' %{http_code}' "$site_url/Ajax/Ajax.aspx?action=getcaches&key=${p}e")" '"data":null,"message":""} 500'
redis-cli del ${p}e >/dev/null
page=$(ajax "action=getcaches&key=$p&pageSize=2&page=2")
check "page total" "$page" '{"code":3,'
check "page size" "=$(grep -o '"Key"' <<< "$page" | wc -l)=" =1=
check "empty key" "$(ajax "action=additem&itemType=text&key=&value=x")" '{"code":0,"data":null,"message":"请填写键名"}'
check "other type" "$(ajax "action=additem&itemType=list&key=${p}d&value=x")" '{"code":0,"data":null,"message":"添加失败"}'
check "remove" "$(ajax "action=removeitems&keys=${p}a,${p}b")" '{"code":1,"data":null,"message":"删除成功"}'
check "removed" "$(ajax "action=getcaches&key=$p")" "{\"code\":1,\"data\":[{\"Key\":\"${p}c\""
check "remove none" "$(ajax "action=removeitems&keys=")" '{"code":0,"data":null,"message":"删除失败"}'
redis-cli del ${p}c >/dev/null
start=$(curl -s "$site_url/")
check "start page" "$start" 'id="form1">'
check "start page link" "$start" '<a href="Views/Buckets.aspx">'
buckets=$(curl -s "$site_url/Views/Buckets.aspx")
check "buckets master" "$buckets" 'aspnetForm"'
check "buckets list" "$buckets" '<tbody id="items">'
echo "$passed passed, $failed failed"
[ $failed -eq 0 ]
