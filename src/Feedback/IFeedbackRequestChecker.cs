namespace Feedback
{
    public interface IFeedbackRequestChecker
    {
        /// <summary>
        /// Whether the feedback mail may be offered now.
        /// </summary>
        bool CheckFeedbackRequest();
    }
}
