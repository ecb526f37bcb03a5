/*
 * Callback that receives a visited object, along with a bool start flag.
 */
namespace Sollavo.Runtime.Controls.Documents
{
	public delegate void DocumentVisitedEventHandler(object sender, object visitedObject, bool start);
}
