/*
 * Map marker bound to an IIndicator, with a progress bar, setup, position update and destruction.
 */
namespace RENRELOR
{
	public interface IUIItemIndicatorMap 
	{
		IIndicator Indicator { get; set; }
		
		float ProgressBar { get; set; }

		void Setup(PSYParams param);

		void Destroy ();

		void UpdateItemPosition();
	}
}
