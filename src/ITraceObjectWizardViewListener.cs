/*
 * Declares initialization with a device-trace flag, task-change notification and a selected-task
 * property.
 */
using System.Windows;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TraceObject
{
  interface ITraceObjectWizardViewListener
  {
    void Initialize(bool bDeviceTrace);
    void TaskChanged(string task);
    string SelectedTask { get; }
  }
}
