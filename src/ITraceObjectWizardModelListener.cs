/*
 * Declares callbacks for showing or hiding an editor by position, displaying a task list and
 * reporting an error message; positions are Undefined or Task.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using System.Windows;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
  interface ITraceObjectWizardModelListener
  {
    void SetVisible(EEditorPosition editorPosition, bool bVisible);
    void ShowTasks(ICollection<string> allTasks);
    void ShowErrorMessage(string stErrorMessage);
  }

  public enum EEditorPosition
  {
    Undefined,
    Task,
  }
}
