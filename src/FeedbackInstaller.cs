/*
 * Binds the given checker and controller types as single instances, so requests for
 * FeedbackController or IFeedbackRequestChecker get them.
 */
using Feedback;
using Zenject;

public class FeedbackInstaller<TController, TChecker> : Installer<FeedbackInstaller<TController, TChecker>>
    where TController : FeedbackController
    where TChecker : IFeedbackRequestChecker
{
    public override void InstallBindings()
    {
        Container.Bind<IFeedbackRequestChecker>().To<TChecker>().AsSingle();
        Container.Bind<FeedbackController>().To<TController>().AsSingle();
    }
}
