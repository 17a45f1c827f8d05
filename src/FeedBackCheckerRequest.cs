/*
 * Feedback request checker whose CheckFeedbackRequest always returns true.
 */
using Feedback;

public class FeedBackCheckerRequest : IFeedbackRequestChecker
{
    public bool CheckFeedbackRequest()
    {
        return true;
    }
}
