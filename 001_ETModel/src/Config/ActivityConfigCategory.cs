namespace ETModel
{
	public abstract class ActivityConfigCategory : ACategory<ActivityConfig>
	{
	}
}
