/*
 * Backs the regulator unlock page. It offers a list of unlock choices that depends on the
 * controller series. It keeps UnlockSelection in step with Model.UnlockSelector.Value in both
 * directions. The list is chosen in SwitchDropdownList, which runs only when ProductData raises
 * PropertyChanged. The two-way sync goes through ExclusiveRefreshLock.LockExecute in the
 * UnlockSelector handler and in the OnPropertyChanged override.
 */
using item.FenriVo.Models.DataObjects;
using item.FenriVo.Models.Parameters.Motor;
using item.FenriVo.Services;
using item.FenriVo.Translation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using LanriRen.AFW.Shared;
using LanriRen.AFW.Wpf.Internal;
using RegulatorUnlockModel = item.FenriVo.Models.Parameters.Motor.RegulatorUnlock;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.Motor
{
	public class RegulatorUnlock : FunctionalPage
	{
		#region MEMBRES

		/// <summary>
		/// Mirrors Model.UnlockSelector.Value and updates it.
		/// </summary>
		private uint _UnlockSelection;

		/// <summary>
		/// Both lists are built once in CreateDropdownLists, and SwitchDropdownList points
		/// UnlockSelector at one of them.
		/// </summary>
		private List<ComboBoxEntryUint> ListCSeries;
		private List<ComboBoxEntryUint> ListBLSeries;

		#endregion

		#region PROPERTIES

		public new RegulatorUnlockModel Model { get { return (RegulatorUnlockModel)base.Model; } }

		/// <summary>
		/// Stays null until ProductData first raises PropertyChanged, because the constructor never
		/// calls SwitchDropdownList.
		/// </summary>
		public IEnumerable<ComboBoxEntryUint> UnlockSelector { get; private set; }

		public uint UnlockSelection
		{
			get { return _UnlockSelection; }
			set 
			{
				_UnlockSelection = value; OnPropertyChanged(() => UnlockSelection);
			}
		}

		#endregion


		#region INITIALIZE

		public RegulatorUnlock(IServiceInterface service)
			: base(service.GetRegulatorUnlock())
		{
			// The lists must exist before any ProductData change can call SwitchDropdownList.
			this.CreateDropdownLists(); 

			Title = new TranslatedString("Title_RegulatorUnlock");
			HelpResource = "MotorRegulatorUnlockHelp";

            Model.UnlockSelector.PropertyChanged += UnlockSelector_PropertyChanged;
			// Any property change on ProductData triggers a switch, not just changes to the
			// controller.
			Model.ProductData.PropertyChanged += ProductData_PropertyChanged; 
		}

		#endregion

		private void ProductData_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.SwitchDropdownList();
		}

		private void CreateDropdownLists()
		{
			// The uint values are the ones written to Model.UnlockSelector.Value. They are not
			// consecutive (0–3, 8, 17–19, 24), so the entries must not be renumbered by position.
			ListBLSeries = new List<ComboBoxEntryUint>
			{
				new ComboBoxEntryUint(new TranslatedString("Text_OnlyDin5"), 0u),
				new ComboBoxEntryUint(new TranslatedString("Text_Din5AndPC"), 1u),
				new ComboBoxEntryUint(new TranslatedString("Text_Din5AndCANBUS"), 2u),
				new ComboBoxEntryUint(new TranslatedString("Text_Din5AndProfibus"), 3u),
				new ComboBoxEntryUint(new TranslatedString("Text_Din5AndEtherCAT"), 8u),
				new ComboBoxEntryUint(new TranslatedString("Text_OnlyPC"), 17u),
				new ComboBoxEntryUint(new TranslatedString("Text_OnlyCANBUS"), 18u),
				new ComboBoxEntryUint(new TranslatedString("Text_OnlyProfibus"), 19u),
				new ComboBoxEntryUint(new TranslatedString("Text_OnlyEtherCAT"), 24u)
			};

			// The C list holds the first four BL entries with the same values, so a selection from
			// 0 to 3 is valid in either list.
			ListCSeries = new List<ComboBoxEntryUint>
			{
				new ComboBoxEntryUint(new TranslatedString("Text_OnlyDin5"), 0u),
				new ComboBoxEntryUint(new TranslatedString("Text_Din5AndPC"), 1u),
				new ComboBoxEntryUint(new TranslatedString("Text_Din5AndCANBUS"), 2u),
				new ComboBoxEntryUint(new TranslatedString("Text_Din5AndProfibus"), 3u)
			};
		}

		private void SwitchDropdownList()
		{
			// A null Controller, or any series other than exactly "BL" (the string == check is
			// case-sensitive), falls back to the C list.
			if (Model.ProductData.Controller != null && Model.ProductData.Controller.Series == "BL")
			{
				this.UnlockSelector = this.ListBLSeries;
			}
			else
			{
				this.UnlockSelector = this.ListCSeries;
			}

			this.OnPropertyChanged(() => this.UnlockSelector);
			// Raising UnlockSelection again also passes through the override below, which writes
			// to the model only when the two values differ.
			this.OnPropertyChanged(() => this.UnlockSelection);
		}


		#region EVENT HANDLER
		private void UnlockSelector_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only a change to Value is copied into UnlockSelection; other UnlockSelector
			// notifications are ignored.
			if (e.PropertyEquals(() => Model.UnlockSelector.Value))
				ExclusiveRefreshLock.LockExecute(UnlockSelection, () =>
				{
					UnlockSelection = Model.UnlockSelector.Value;
				});
		}

		protected override void OnPropertyChanged(PropertyName property)
		{
			if (property.Equals(() => UnlockSelection))
				ExclusiveRefreshLock.LockExecute(UnlockSelection, () =>
				{
					// Checking first keeps the same value from being written back into the model.
					if (UnlockSelection != Model.UnlockSelector.Value)
					{
						Model.UnlockSelector.Value = UnlockSelection;
					}
				});

			// Called for every property, so notifications go out after the model has been updated.
			base.OnPropertyChanged(property);
		}

		#endregion
	}
}
