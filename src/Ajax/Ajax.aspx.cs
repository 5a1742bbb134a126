/*
 * Serves a JSON endpoint over Redis. Page_Load reads the action parameter and dispatches to one of
 * three operations: paging through matching keys, storing a text or User entry, or deleting a
 * comma-separated list of keys. Every reply goes through WriteJSON as a code, data and message
 * object.
 */
namespace Calsarex.Redis.Demo.Ajax
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Proxy;

    public partial class Ajax : System.Web.UI.Page
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // GetStringFromRequest never returns null, so ToLower is safe here; matching is
            // case-insensitive, and an unknown action writes an empty response.
            string action = GetStringFromRequest("action");
            switch (action.ToLower())
            {
                case "getcaches":
                    GetCaches();
                    break;

                case "additem":
                    AddItem();
                    break;

                case "removeitems":
                    RemoveItems();
                    break;

                case "createdirectory":
                    break;
            }
        }

        private void GetCaches()
        {
            // Missing or non-numeric values fall back to page 1 and 20 items per page.
            int page = ToInt(GetStringFromRequest("page"), 1);
            int pageSize = ToInt(GetStringFromRequest("pageSize"), 20);
            string keyName = GetStringFromRequest("key");

            var keys = RedisManager.GetAllKeys();
            if (!string.IsNullOrWhiteSpace(keyName))
            {
                // The filter is an ordinal, case-sensitive substring match on key names.
                keys = keys?.Where(p => p.Contains(keyName)).ToList();
            }
            if (keys != null)
            {
                // This is a zero-based inclusive window: page 3 with pageSize 20 takes indices 40
                // through 59.
                int startIndex = (page - 1) * pageSize;
                int endIndex = (page * pageSize) - 1;
                var items = RedisManager.GetItems<object>(keys.Where((p, i) => i >= startIndex && i <= endIndex).ToList());
                var list = new List<object>();
                foreach (var item in items)
                {
                    list.Add(new
                    {
                        Key = item.Key,
                        Value = item.Value,
                        Type = item.Value.GetType().FullName
                    });
                }
                // Here code carries the total number of matching keys rather than a success flag,
                // so the client can work out the page count.
                WriteJSON(keys.Count(), list, "");
            }
            else
            {
                WriteJSON(0, null, "未获取到数据");
            }
        }

        private void AddItem()
        {
            var itemType = GetStringFromRequest("itemType");
            var key = GetStringFromRequest("key");
            var value = GetStringFromRequest("value");
            if (string.IsNullOrWhiteSpace(key))
            {
                WriteJSON(0, null, "请填写键名");
                return;
            }
            var success = false;
            // The match is exact and case-sensitive; any other itemType leaves success false and
            // produces the failure reply.
            switch (itemType)
            {
                case "text":
                    success = RedisManager.SetText(key, value);
                    break;

                case "user":
                    success = RedisManager.SetEntity(key, new User { Name = value });
                    break;
            }
            if (success)
            {
                WriteJSON(1, null, "添加成功");
            }
            else
            {
                WriteJSON(0, null, "添加失败");
            }
        }

        private void RemoveItems()
        {
            // Empty segments are dropped, so "a,,b" removes two keys and an empty parameter
            // reports failure.
            var keys = GetStringFromRequest("keys").Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            if (keys.Length > 0)
            {
                RedisManager.RemoveAll(keys.ToList());
                WriteJSON(1, null, "删除成功");
            }
            else
            {
                WriteJSON(0, null, "删除失败");
            }
        }

        private void WriteJSON(int code, object data, string message)
        {
            Response.Write("{" + string.Format("\"code\":{0},\"data\":{1},\"message\":\"{2}\"", code, ToJSON(data), message) + "}");
        }

        private string ToJSON(object o)
        {
            try
            {
                var js = new System.Web.Script.Serialization.JavaScriptSerializer();
                // Lifts the serializer's default length limit so that large cache values can still
                // be returned.
                js.MaxJsonLength = int.MaxValue;
                return js.Serialize(o);
            }
            catch (Exception)
            {
                // On serialization failure the reply keeps its shape with null data, but signals
                // status 500.
                Response.StatusCode = 500;
                return "null";
            }
        }

        private string GetStringFromRequest(string name)
        {
            // Form values take priority over query string values, and absent parameters become
            // empty strings.
            return Request.Form[name] ?? Request.QueryString[name] ?? string.Empty;
        }

        private int ToInt(string text, int defaultValue = 0)
        {
            int i = defaultValue;
            // TryParse sets i to 0 on failure, so the default is returned explicitly below.
            if (int.TryParse(text, out i))
            {
                return i;
            }
            return defaultValue;
        }

        /// <summary>
        /// This is the payload stored for the user item type, and it carries the submitted value as
        /// Name.
        /// </summary>
        public class User
        {
            public string Name
            {
                get;
                set;
            }
        }
    }
}
