// Stand-in for the app store's review prompt: no store here, so it records that a review was asked for.
public static class ReviewManager
{
	/// <summary>How many times the prompt was asked for.</summary>
	public static int requestCount;

	public static void RequestReview()
	{
		requestCount++;
	}
}
