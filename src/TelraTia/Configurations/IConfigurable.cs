namespace TelraTia.Configurations
{
    /// <summary>
    /// Write-only; implementers react to a configuration when it is pushed in.
    /// </summary>
    public interface IConfigurable<T>
        where T : DynamicConfiguration
    {
        /// <summary>
        /// The setter for a <see cref="DynamicConfiguration"/> 
        /// </summary>
        T Configuration { set; }
    }
}
