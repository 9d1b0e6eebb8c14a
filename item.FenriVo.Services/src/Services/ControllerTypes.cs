/*
 * Looks up a controller type label in a fixed table keyed by short code strings.
 */
using System.Collections.Generic;
using System.Linq;

namespace item.FenriVo.Services
{
    public class ControllerTypes
    {
		static Dictionary<string, string> _controllerTypes = new Dictionary<string, string> {
			{"2045","C 1-02"},
			{"2046","C 1-05"},
			{"2050","C 1-08"},
			{"204A","C 3-05"},
			{"204B","C 3-10"}};

		public static string Get(string key)
		{
			var result = _controllerTypes.FirstOrDefault(x => x.Key == key);
			// A missing or null key makes FirstOrDefault return a default pair whose Value is
			// null, so the caller gets an empty string rather than null.
			return result.Value ?? "";
		}
	}
}
