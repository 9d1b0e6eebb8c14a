/*
 * Builds an information dialog whose Errors list holds one translated message for each set status
 * bit from 16 to 26, captured once at construction.
 */
using System.Collections.Generic;
using System.Linq;
using item.FenriVo.Models.DataObjects;
using item.FenriVo.Translation;

namespace item.FenriVo.Wpf.ViewModels.DialogModels
{
	public class ControllerLockedDialog : DialogModel
	{
		public IList<string> Errors
		{
			get; private set;
		}

		public ControllerLockedDialog(BitmaskData status)
		{
			Title = new TranslatedString("Title_Information");

			Errors = CreateErrorsMessages(status).ToList();
		}

		private IEnumerable<string> CreateErrorsMessages(BitmaskData status)
		{
			// Bit 18 set, for example, yields the key Error_ControllerLocked_18.
			for (int i = 16; i <= 26; i++)
			{
				if (status.Values[i])
				{
					yield return TranslationEngine.Engine.TranslateString("Error_ControllerLocked_" + i);
				}
			}
		}
	}
}
