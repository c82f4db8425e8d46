/*
 * Delegate types for formatting array entries and signalling listener start or stop.
 */
namespace ZENTANIX
{
	public delegate object ArrayEntryFormatter(object item);

	public delegate void LIstenerStoppedEventHandler();

	public delegate void ListenerStartedEventHandler();
}
