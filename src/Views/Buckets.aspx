<%@ Page Title="Buckets" Language="C#" MasterPageFile="~/Redis.Master" AutoEventWireup="true" Inherits="Calsarex.Redis.Demo.Views.Buckets" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <p>
        <input id="filter" type="text" />
        <button type="button" onclick="load(1)">查询</button>
    </p>
    <table>
        <thead><tr><th></th><th>Key</th><th>Type</th><th>Value</th></tr></thead>
        <tbody id="items"></tbody>
    </table>
    <p>
        <button type="button" onclick="load(page - 1)">上一页</button>
        <span id="total"></span>
        <button type="button" onclick="load(page + 1)">下一页</button>
        <button type="button" onclick="removeItems()">删除</button>
    </p>
    <p>
        <select id="itemType"><option>text</option><option>user</option></select>
        <input id="key" type="text" />
        <input id="value" type="text" />
        <button type="button" onclick="addItem()">添加</button>
        <span id="message"></span>
    </p>
    <script type="text/javascript">
        var page = 1, pageSize = 20, total = 0;
        function $(id) {
            return document.getElementById(id);
        }
        function ajax(data) {
            return fetch("../Ajax/Ajax.aspx", { method: "POST", body: new URLSearchParams(data) }).then(function (r) { return r.json(); });
        }
        function load(p) {
            if (p < 1 || (p > page && p > Math.ceil(total / pageSize))) {
                return;
            }
            ajax({ action: "getcaches", key: $("filter").value, page: p, pageSize: pageSize }).then(function (r) {
                page = p;
                total = r.code;
                $("items").innerHTML = "";
                r.data.forEach(function (item) {
                    var row = $("items").insertRow();
                    var box = row.insertCell().appendChild(document.createElement("input"));
                    box.type = "checkbox";
                    box.value = item.Key;
                    [item.Key, item.Type, JSON.stringify(item.Value)].forEach(function (text) {
                        row.insertCell().textContent = text;
                    });
                });
                $("total").textContent = total + " / " + page;
            });
        }
        function addItem() {
            ajax({ action: "additem", itemType: $("itemType").value, key: $("key").value, value: $("value").value }).then(function (r) {
                $("message").textContent = r.message;
                load(page);
            });
        }
        function removeItems() {
            var keys = [].map.call(document.querySelectorAll("#items input:checked"), function (box) { return box.value; });
            ajax({ action: "removeitems", keys: keys.join(",") }).then(function (r) {
                $("message").textContent = r.message;
                load(page);
            });
        }
        load(1);
    </script>
</asp:Content>
