/*
 * Master page code-behind whose empty Page_Load adds no server-side behaviour.
 */
namespace Calsarex.Redis.Demo
{
    using System;

    public partial class Redis : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
