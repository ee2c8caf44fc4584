/*
 * The admin pages' panel control: a plain Panel under the name the pages declare.
 */
namespace ServiceObjectModelWebAdminControls
{
	public class CustomPanel : System.Web.UI.WebControls.Panel
	{
	}
}
