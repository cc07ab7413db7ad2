/*
 * Holds shared Icon objects read from the project's resources, so callers can reference one static
 * field instead of the resource each time. Each field is set by a static initializer before its
 * first use. The fields are not readonly, so assigning one changes the icon for every later
 * reader.
 */
using System.Drawing;

namespace BenchmarkBuilder
{
  /// <summary>
  /// Class that contains static instances of the icons
  /// </summary>
  public static class AbstractAlgorithmIcons
  {
    public static Icon algorithmIcon = Properties.Resources.algorithm;
    public static Icon algorithmDatasetIcon = Properties.Resources.algorithm_dataset;
    public static Icon algorithmDatasetMismatchIcon = Properties.Resources.algorithm_dataset_mismatch;
    public static Icon algorithmSpaceIcon = Properties.Resources.algorithm_space;
    public static Icon datasetSpaceIcon = Properties.Resources.dataset_space;
    public static Icon algorithmDatasetMismatchSpaceIcon = Properties.Resources.algorithm_dataset_mismatch_space;

    /// <summary>
    /// Three grouping icons: by index, by parameters, or none.
    /// </summary>
    public static Icon algorithmGroupingIndexIcon = Properties.Resources.group_index;
    public static Icon algorithmGroupingParameterIcon = Properties.Resources.group_parameters;
    public static Icon algorithmGroupingNoneIcon = Properties.Resources.group_none;

    public static Icon unsavedIcon = Properties.Resources.exclamation_yellow;

    /// <summary>
    /// Four instance status icons, from ok through warning and red warning to error.
    /// </summary>
    public static Icon instanceOkIcon = Properties.Resources.ok;
    public static Icon instanceWarningIcon = Properties.Resources.warning;
    public static Icon instanceErrorIcon = Properties.Resources.warning_red;
    public static Icon instanceExceptionIcon = Properties.Resources.error;
  }
}
