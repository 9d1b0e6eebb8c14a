using item.FenriVo.Models.DataObjects;

namespace item.FenriVo.Models.InitialOperation
{
  #region InitializationWizard
  /// <summary>
  /// Holds the data model for the initialization wizard
  /// </summary>
  public class InitializationWizard
  {
    /// <summary>
    /// Gets or sets the initialization state.
    /// </summary>
    /// <value>
    /// The initialization state.
    /// </value>
    public IntData InitializationState { get; set; }

    /// <summary>
    /// Gets or sets the pelmelia initialization state.
    /// </summary>
    /// <value>
    /// The pelmelia initialization state.
    /// </value>
    public DoubleData PelmeliaInitializationState { get; set; }

    /// <summary>
    /// Gets or sets the connection status.
    /// </summary>
    /// <value>
    /// The connection status.
    /// </value>
    public IntData ConnectionStatus { get; set; }

    /// <summary>
    /// Gets or sets the error code.
    /// </summary>
    /// <value>
    /// The error code.
    /// </value>
    public WordData ErrorCode { get; set; }
  }
  #endregion
  #region Connection
  /// <summary>
  /// Hold the data model for the initial connection
  /// </summary>
  public class Connection
  {
    /// <summary>
    /// Gets or sets the connection status
    /// </summary>
    /// <value>
    /// The connection status.
    /// </value>
    public IntData ConnectionStatus { get; set; }

    /// <summary>
    /// Gets or sets the selected connection device.
    /// </summary>
    /// <value>
    /// The selected connection device.
    /// </value>
    public IntData ConnectionDevice { get; set; }

    /// <summary>
    /// Gets or sets the selected com port.
    /// </summary>
    /// <value>
    /// The selected com port.
    /// </value>
    public StringData ComPort { get; set; }
  }
  #endregion
}
