using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The zone side of a theme (one ThemesConfig row), built on a Cross process when its Handler
	/// Theme_X has a class ZTheme_X (ThemeComponent.ZoneHandlers). It is scheduled at once, starts
	/// its run at the theme's start time and stops it at its end; while it works, the run's zone
	/// data is its module's working record.
	/// </summary>
	public abstract class AZoneThemeHandler
	{
		private ChainTimer m_Schedule;

		public ThemesConfig Config { get; private set; }

		public int ID => Config.Id;

		public string Name => Config.Name;

		public long StartTime => Config.StartTime;

		/// <summary>Whether the run has started and not stopped.</summary>
		public bool IsWorking { get; private set; }

		internal void Init(ThemesConfig config)
		{
			Config = config;
			OnInitialized();
			m_Schedule = config.EndTime > 0 ? new ChainTimer(StartTime, config.EndTime) : new ChainTimer(StartTime);
			m_Schedule.SetHandler(OnSchedule).Start();
			OnScheduled(m_Schedule.State == 1);
			if (m_Schedule.State == 1)
			{
				Start();
			}
		}

		private void OnSchedule(ChainTimer schedule)
		{
			if (schedule.State == 1)
			{
				Start();
			}
			else
			{
				Stop();
			}
		}

		/// <summary>The run begins: a run new to the module first clears what the zone kept of it elsewhere (Reset).</summary>
		private void Start()
		{
			if (StartRun())
			{
				Reset();
			}
			IsWorking = true;
			OnStartModule();
			Log.Info($"zone theme {Name}/{ID} starts");
		}

		private void Stop()
		{
			IsWorking = false;
			StopRun();
			Log.Info($"zone theme {Name}/{ID} stops");
		}

		internal void Dispose()
		{
			m_Schedule.Dispose();
			if (IsWorking)
			{
				IsWorking = false;
				StopRun();
			}
			OnDispose();
		}

		/// <summary>Opens the run's record in the module; true when it is new.</summary>
		private protected abstract bool StartRun();

		private protected abstract void StopRun();

		protected virtual void OnInitialized()
		{
		}

		protected virtual void OnDispose()
		{
		}

		/// <summary>The handler is scheduled; runInitEvent: the run is on, so it starts right after.</summary>
		protected virtual void OnScheduled(bool runInitEvent)
		{
		}

		protected virtual void OnStartModule()
		{
		}

		/// <summary>Clears what the zone keeps of a new run outside the module (e.g. rank lists left under its start).</summary>
		public virtual void Reset()
		{
		}
	}

	/// <summary>A zone theme handler whose run's data is kept by the module of ThemeComponent.Modules named ModuleName.</summary>
	public abstract class AZoneThemeModuleHandler<TModule> : AZoneThemeHandler where TModule : class, IThemeModule
	{
		public TModule Module => SingleComponent<ThemeComponent>.Instance.GetModule<TModule>(ModuleName);

		protected abstract string ModuleName { get; }

		private protected override bool StartRun() => Module.Start(ID, StartTime);

		private protected override void StopRun() => Module.Stop(ID);
	}
}
