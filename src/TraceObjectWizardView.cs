/*
 * A Windows Forms page with a task label, a task combo box and a red error label. It creates a
 * TraceObjectWizardModel with itself as listener and passes every change of the combo box text to
 * that model. The model in turn hides the task editor, fills the list and sets the error text
 * through the listener methods. SelectedTask is read from the model, so it names a task only after
 * the text matched one.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TraceObject
{
  /// <summary>
  /// The wizard page on which the user picks the task that records a new trace object.
  /// </summary>
  public class TraceObjectWizardView : UserControl, ITraceObjectWizardModelListener
  {
    private readonly Label _lblTask = new Label { Text = "Task:", AutoSize = true, Location = new Point(8, 11) };
    private readonly ComboBox _cbTask = new ComboBox { Location = new Point(60, 8), Width = 200 };
    private readonly Label _lblError = new Label { AutoSize = true, ForeColor = Color.Red, Location = new Point(8, 40) };
    private readonly TraceObjectWizardModel _model;

    public TraceObjectWizardView(ICollection<string> allTasks, bool bDeviceTrace)
    {
      Controls.AddRange(new Control[] { _lblTask, _cbTask, _lblError });
      _model = new TraceObjectWizardModel(this, allTasks);
      _cbTask.TextChanged += delegate { _model.TaskChanged(_cbTask.Text); };
      _model.Initialize(bDeviceTrace);
    }

    public string SelectedTask { get { return _model.SelectedTask; } }

    public void SetVisible(EEditorPosition editorPosition, bool bVisible)
    {
      if (editorPosition == EEditorPosition.Task)
        _lblTask.Visible = _cbTask.Visible = bVisible;
    }

    public void ShowTasks(ICollection<string> allTasks)
    {
      _cbTask.Items.Clear();
      _cbTask.Items.AddRange(allTasks.ToArray<object>());
      // An empty task list leaves nothing selected.
      if (_cbTask.Items.Count > 0)
        _cbTask.SelectedIndex = 0;
    }

    public void ShowErrorMessage(string stErrorMessage)
    {
      _lblError.Text = stErrorMessage;
    }
  }
}
