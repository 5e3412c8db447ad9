// Stand-in for the two analytics kits (AnalytiAll, AMAnalytics): each event is logged.
using UnityEngine;

namespace AnalytiAll
{
	public static class EventManager
	{
		public static void ButtonClick (string name) { Debug.Log("AnalytiAll event: ButtonClick " + name); }
	}
}

namespace AMAnalytics
{
	public static class EventManager
	{
		public static void ButtonClick (string name) { Debug.Log("AMAnalytics event: ButtonClick " + name); }
		public static void InappShopButtonClick () { Debug.Log("AMAnalytics event: InappShopButtonClick"); }
	}
}
