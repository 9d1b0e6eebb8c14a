/*
 * Runs a firmware update behind a progress dialog: Run or RunOnce starts the service update, shows
 * the dialog and returns UpdateResult, which stays -1 unless the service call finished before the
 * dialog closed. A half-second dispatcher timer polls the service for progress until the call
 * ends, after which the dialog is confirmed.
 */
using System;
using System.Windows.Threading;
using item.FenriVo.Services;
using item.FenriVo.Translation;
using LanriRen.AFW.Wpf;

namespace item.FenriVo.Wpf.ViewModels.DialogModels
{
	public class FirmwareUpdate : DialogModel
	{
		private int _totalRecords;
		private int _processedRecords;
		private bool _isFlashing;

		private DispatcherTimer _progressTimer;

		private readonly IServiceInterface _service;

		public int TotalRecords
		{
			get { return _totalRecords; }
			private set
			{
				_totalRecords = value;
				OnPropertyChanged(() => TotalRecords);
			}
		}

		public int ProcessedRecords
		{
			get { return _processedRecords; }
			private set
			{
				_processedRecords = value;
				OnPropertyChanged(() => ProcessedRecords);
			}
		}

		public bool IsFlashing
		{
			get { return _isFlashing; }
			private set
			{
				_isFlashing = value;
				OnPropertyChanged(() => IsFlashing);
			}
		}

		public string FileName { get; set; }

		public bool IsCancelled { get; private set; }

		public int UpdateResult { get; private set; }

		public FirmwareUpdate(IServiceInterface service)
		{
			Title = new TranslatedString("Title_LoadFirmware");

			_service = service;
		}

		public int Run()
		{
			StartUpdate();

			base.Run();

			return UpdateResult;
		}

		public int RunOnce()
		{
			StartUpdate();

			base.RunOnce();

			return UpdateResult;
		}

		/// <summary>
		/// Runs synchronously up to the first await, so the reset state and the timer are in place
		/// before base.Run shows the dialog; the rest resumes when the service call completes.
		/// </summary>
		private async void StartUpdate()
		{
			TotalRecords = 12500;
			ProcessedRecords = 0;
			IsFlashing = false;
			IsCancelled = false;
			UpdateResult = -1;

			StartProgressTimer();

			try
			{
				UpdateResult = await _service.StartFirmwareUpdate(FileName);
			}
			finally
			{
				StopProgressTimer();
			}

			OnDialogConfirmed();
		}

		private void CancelUpdate()
		{
			IsCancelled = true;

			StopProgressTimer();

			_service.CancelFirmwareUpdate();
		}

		private void StartProgressTimer()
		{
			_progressTimer = new DispatcherTimer(DispatcherPriority.Background);
			_progressTimer.Interval = TimeSpan.FromMilliseconds(500);
			_progressTimer.Tick += ProgressTimerTick;
			_progressTimer.IsEnabled = true;
		}

		private void StopProgressTimer()
		{
			if (_progressTimer != null)
			{
				_progressTimer.IsEnabled = false;
			}
		}

		private void ProgressTimerTick(object sender, EventArgs e)
		{
			var progress = _service.GetFirmwareUpdateProgress();

			// A progress of -1 fills the bar once and switches to the flashing phase; later -1
			// values and zero are ignored, keeping the last count.
			if (progress == -1 && !IsFlashing)
			{
				ProcessedRecords = TotalRecords;
				IsFlashing = true;
				return;
			}

			if (progress > 0)
			{
				ProcessedRecords = progress;
			}
		}

		protected override void OnDialogClosed()
		{
			// Any result other than Ok, such as closing before completion, cancels the running
			// update.
			if (Result != DialogResult.Ok)
			{
				CancelUpdate();
			}
		}
	}
}
