/*
 * This page runs no load logic, and GetRequestPrefix ignores its bucket argument and always
 * returns an empty string.
 */
namespace Calsarex.Redis.Demo.Views
{
    using Calsarex.Redis.Proxy;
    using System;

    public partial class Buckets : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected string GetRequestPrefix(string bucket)
        {
            return string.Empty;
        }
    }
}
