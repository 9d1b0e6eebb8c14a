/*
 * Keeps two mutually exclusive flags, IsDHCP and IsFixedIP, in step with the low four bits of the
 * model's EthernetConfig value in both directions. The constructor and the model's change handler
 * read the mode into the flags. OnPropertyChanged writes a newly set flag back into those bits and
 * clears the other flag. The shared _isRefreshing guard stops each direction from re-triggering
 * the other.
 */
using System;
using System.Linq.Expressions;
using item.FenriVo.Models.DataObjects;
using item.FenriVo.Models.Parameters.Interop;
using item.FenriVo.Services;
using item.FenriVo.Translation;
using LanriRen.AFW.Shared;
using LanriRen.AFW.Wpf;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.Interop
{
	public class Ethernet : FunctionalPage
	{
		#region fields

		bool _IsDHCP;
		bool _IsFixedIP;
		/// <summary>
		/// True while either direction is syncing; while it is set, flag changes write nothing to
		/// the model and model changes are not read back.
		/// </summary>
		bool _isRefreshing;
		readonly IServiceInterface _service;
	
		#endregion fields

		#region properties

		public bool IsDHCP {
			get{ return _IsDHCP; }
			set { 
				_IsDHCP = value;
				OnPropertyChanged (() => IsDHCP);
			}
		}

		public bool IsFixedIP {
			get{ return _IsFixedIP; }
			set { 
				_IsFixedIP = value;
				OnPropertyChanged (() => IsFixedIP);
			}
		}

		public new  Models.Parameters.Interop.Ethernet Model
		{
			get
			{
				return (Models.Parameters.Interop.Ethernet)base.Model;
			}
		}

		#endregion properties

		#region constructors

		public Ethernet(IServiceInterface service)
			: base(service.GetEthernet())
		{
			this._service = service;

			int Value = Model.EthernetConfig.Value;

			// Only the low four bits select the addressing mode; 1 means fixed address and every
			// other value, including 0, is shown as automatic addressing. The guard keeps this
			// reading from writing a mode back into the model.
			this._isRefreshing = true;
			switch(Value & 0b00001111)
			{
			case 1:
				IsFixedIP = true;
				IsDHCP = false;
				break;
			default:
				IsFixedIP = false;
				IsDHCP = true;
				break;
			}
			this._isRefreshing = false;

			Title = new TranslatedString("Title_Ethernet");
			HelpResource = "InterOpEthernetHelp";

			Model.EthernetConfig.PropertyChanged += EthernetConfig_PropertyChanged;
		}

		void EthernetConfig_PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Skips changes caused by this page's own writes, because OnPropertyChanged holds the
			// guard while it sets Value.
			if (e.PropertyName.Equals ("Value") && !this._isRefreshing) {
				this._isRefreshing = true;
				int Value = Model.EthernetConfig.Value;
				switch(Value & 0b00001111)
				{
				case 1:
					IsFixedIP = true;
					IsDHCP = false;
					break;
				default:
					IsDHCP = true;
					IsFixedIP = false;
					break;
				}
				this._isRefreshing = false;
			}
		}

		protected override void OnPropertyChanged(PropertyName property)
		{
			if (!this._isRefreshing) 
			{
				this._isRefreshing = true;

				// Setting a flag to true writes its mode; clearing a flag (as its radio button
				// group does) writes nothing.
				if (property.Equals (() => IsDHCP) && IsDHCP) 
				{
					int Value = Model.EthernetConfig.Value;
					// Example: a Value of 0x21 becomes 0x20 after clearing the low bits, then 0x23
					// after OR 3, so the higher bits are kept.
					Value &= ~0b00001111;
					Value |= 0b00000011;
					Model.EthernetConfig.Value = Value;
	
					// The guard is still held here, so clearing the other flag only raises its
					// notification and writes no mode.
					this.IsFixedIP = false;
				}
				if (property.Equals (() => IsFixedIP) && IsFixedIP) 
				{
					int Value = Model.EthernetConfig.Value;
					Value &= ~0b00001111;
					Value |= 0b00000001;
					Model.EthernetConfig.Value = Value;
	
					this.IsDHCP = false;
				}

				this._isRefreshing = false;
			}

			// The notification is always forwarded, including for nested calls made while the
			// guard is set.
			base.OnPropertyChanged(property);
		}

			
		#endregion constructors
	}
}
