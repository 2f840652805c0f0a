using System.Collections.Generic;

namespace PELTELOR.ElreVia.TraceObject
{
  /// <summary>
  /// Model of the wizard page: accepts the task that records the trace if it is one of the application's.
  /// </summary>
  class TraceObjectWizardModel : ITraceObjectWizardViewListener
  {
    private readonly ITraceObjectWizardModelListener _view;
    private readonly ICollection<string> _allTasks;

    public TraceObjectWizardModel(ITraceObjectWizardModelListener view, ICollection<string> allTasks)
    {
      _view = view;
      _allTasks = allTasks;
      SelectedTask = "";
    }

    public string SelectedTask { get; private set; }

    public void Initialize(bool bDeviceTrace)
    {
      // A device trace records on the device and has no task.
      _view.SetVisible(EEditorPosition.Task, !bDeviceTrace);
      if (!bDeviceTrace)
        _view.ShowTasks(_allTasks);
    }

    public void TaskChanged(string task)
    {
      bool bKnown = _allTasks.Contains(task);
      SelectedTask = bKnown ? task : "";
      _view.ShowErrorMessage(bKnown ? "" : "'" + task + "' is no task of the application");
    }
  }
}
