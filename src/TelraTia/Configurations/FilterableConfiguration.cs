namespace TelraTia.Configurations
{
	/// <summary>
	/// A configuration that filters (<see cref="Filtering.IFilter"/>) process with data of their own.
	/// </summary>
	public abstract class FilterableConfiguration : DynamicConfiguration
	{
	}
}
