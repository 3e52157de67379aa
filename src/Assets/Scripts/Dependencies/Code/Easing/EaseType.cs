//enum for ease types - names taken from http://www.easings.net
public enum EaseType {
		//linear
		Linear,
		
		//quadratic
		EaseInQuad, 
		/// <summary>
		/// Every family lists In, Out, InOut, OutIn in the same order, so inserting a member shifts
		/// the integer value of every later name.
		/// </summary>
		EaseOutQuad,
		EaseInOutQuad,
		EaseOutInQuad,
		
		//cubic
		EaseInCubic, 
		EaseOutCubic,
		EaseInOutCubic,
		EaseOutInCubic,
		
		//quartic
		EaseInQuart,
		EaseOutQuart,
		EaseInOutQuart,
		EaseOutInQuart,
		
		//quintic
		EaseInQuint,
		EaseOutQuint,
		EaseInOutQuint,
		EaseOutInQuint,
		
		//sinoidal
		EaseInSine,
		EaseOutSine,
		EaseInOutSine,
		EaseOutInSine,
		
		//exponential
		EaseInExpo,
		EaseOutExpo,
		EaseInOutExpo,
		EaseOutInExpo,
		
		//circular
		EaseInCirc,
		EaseOutCirc,
		EaseInOutCirc,
		EaseOutInCirc,
		
		//elastic
		EaseInElastic,
		EaseOutElastic,
		EaseInOutElastic,
		EaseOutInElastic,
		
		//back
		EaseInBack,
		EaseOutBack,
		EaseInOutBack,
		EaseOutInBack,
		
		//bounce
		EaseInBounce,
		EaseOutBounce,
		EaseInOutBounce,
		EaseOutInBounce
	}
