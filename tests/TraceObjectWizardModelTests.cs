/*
 * Tests TraceObjectWizardModel with the test class as its view listener, each listener call
 * storing what it got in a field that the assertions then read.
 */
using System.Collections.Generic;
using Xunit;

namespace PELTELOR.ElreVia.TraceObject.Tests
{
  public class TraceObjectWizardModelTests : ITraceObjectWizardModelListener
  {
    private bool? _bTaskVisible;
    private ICollection<string> _shownTasks;
    private string _stError;
    private readonly TraceObjectWizardModel _model;

    public TraceObjectWizardModelTests()
    {
      _model = new TraceObjectWizardModel(this, new[] { "MainTask", "FastTask" });
    }

    [Fact]
    public void ApplicationTraceShowsTasksAndDeviceTraceHidesTheEditor()
    {
      _model.Initialize(false);
      Assert.True(_bTaskVisible);
      Assert.Equal(new[] { "MainTask", "FastTask" }, _shownTasks);

      // Cleared so that the device-trace Initialize can be seen not to show tasks.
      _shownTasks = null;
      _model.Initialize(true);
      Assert.False(_bTaskVisible);
      Assert.Null(_shownTasks);
    }

    [Theory]
    [InlineData("FastTask", "FastTask", false)]
    [InlineData("", "", true)]
    [InlineData("NoTask", "", true)]
    public void TaskChangedAcceptsOnlyAnApplicationTask(string task, string expected, bool bError)
    {
      _model.TaskChanged(task);
      Assert.Equal(expected, _model.SelectedTask);
      // An accepted task clears the message, so only a rejected task's quoted name is found; for
      // the empty task the message starts with two quotes.
      Assert.Equal(bError, _stError.Contains("'" + task + "'"));
    }

    /// <summary>
    /// Records false for any other editor position as well.
    /// </summary>
    void ITraceObjectWizardModelListener.SetVisible(EEditorPosition editorPosition, bool bVisible) { _bTaskVisible = editorPosition == EEditorPosition.Task && bVisible; }
    void ITraceObjectWizardModelListener.ShowTasks(ICollection<string> allTasks) { _shownTasks = allTasks; }
    void ITraceObjectWizardModelListener.ShowErrorMessage(string stErrorMessage) { _stError = stErrorMessage; }
  }
}
