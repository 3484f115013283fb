namespace CarLogic
{
	/// <summary>
	/// A gas gauge filled by drifting. A broken drift gives back what it scraped.
	/// </summary>
	public class GasScraper
	{
		public float ScrapeValue;
		public float DriftStartValue;

		public void AddGasValue(float v)
		{
			ScrapeValue = UnityEngine.Mathf.Min(ScrapeValue + v, RaceDefines.MAX_GAS_VALUE);
		}

		public void ResetValue()
		{
			ScrapeValue = 0;
			DriftStartValue = 0;
		}

		public void RecoverValue()
		{
			ScrapeValue = DriftStartValue;
		}

		public void RefreshDriftStartValue()
		{
			DriftStartValue = ScrapeValue;
		}
	}

	/// <summary>
	/// The team gauge: it gains a share of what one car scrapes while drifting.
	/// </summary>
	public class TeamGasScraper : GasScraper
	{
		public bool Active;
		CarState car;
		float ratio;
		float carStart;

		public void Init(CarState state, float ratio)
		{
			car = state;
			this.ratio = ratio;
			state.CallBacks.OnDrift += onDrift;
		}

		void onDrift(CarEventState st)
		{
			if (!Active || car.view == null)
				return;
			var own = car.view.N2Scraper;
			switch (st)
			{
				case CarEventState.DriftBegin:
					carStart = own.ScrapeValue;
					RefreshDriftStartValue();
					break;
				case CarEventState.Drifting:
				case CarEventState.DriftEnd:
					ScrapeValue = UnityEngine.Mathf.Min(DriftStartValue + (own.ScrapeValue - carStart) * ratio, RaceDefines.MAX_GAS_VALUE);
					break;
			}
		}
	}
}
