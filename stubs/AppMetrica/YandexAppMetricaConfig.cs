// Stand-in for the AppMetrica SDK's YandexAppMetricaConfig: the configuration object the SDK hands to
// the game's ConfigUpdateHandler delegate. The game reads none of its members.
public class YandexAppMetricaConfig
{
}
