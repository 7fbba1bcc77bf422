namespace TelraTia.Configurations.Filtering
{
    /// <summary>
    /// Runtime interface for base filters
    /// </summary>
    public interface IFilter
    {
        /// <summary>
        /// Applies the filter to a configuration using caller-supplied data of any type.
        /// </summary>
        void Process(FilterableConfiguration configuration, object data);
    }
}
