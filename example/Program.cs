// Does the IDE's part: calls the refactoring handler found by its TypeGuid, and shows the wizard page.
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.TraceObject.Example
{
  static class Program
  {
    /// <summary>
    /// Windows Forms expects its UI thread to be a single-threaded apartment, and the wizard branch
    /// shows a modal form on this thread.
    /// </summary>
    [STAThread]
    static void Main(string[] args)
    {
      // With 'wizard' first, the remaining arguments are task names, except 'device', which
      // anywhere among them marks a device trace instead of being taken as a task: 'wizard
      // MainTask FastTask' offers those two tasks, while adding 'device' hides the task editor.
      if (args.FirstOrDefault() == "wizard")
      {
        TraceObjectWizardView view = new TraceObjectWizardView(args.Skip(1).Where(a => a != "device").ToList(), args.Contains("device")) { Dock = DockStyle.Fill };
        Form form = new Form { Text = "New trace object", Height = 140 };
        // A button whose DialogResult is OK closes the modal dialog when clicked.
        form.Controls.AddRange(new Control[] { view, new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom } });
        form.ShowDialog();
        Console.WriteLine("Selected task: " + view.SelectedTask);
        return;
      }
      TraceObject to = new TraceObject();
      ITraceRecord tr = to.Record;
      tr.stTriggerVariable = "PLC_PRG.bStart";
      tr.stTriggerLevel = "PLC_PRG.nLevel";
      tr.stCondition = "PLC_PRG.nCount > 10 AND PLC_PRG.bRun";
      foreach (string st in new[] { "PLC_PRG.nCount", "PLC_PRG.rTemp", "PLC_PRG.bRun" })
        tr.VariableList.Add(new TraceVariable(st));

      // Finds the refactoring handler among the plug-in's types by its TypeGuid attribute; Single
      // throws unless exactly one type carries this GUID.
      Type type = typeof(TraceObject).Assembly.GetTypes().Single(t => t.GetCustomAttributes(typeof(TypeGuidAttribute), false)
        .Any(a => ((TypeGuidAttribute)a).Guid == new Guid("{236C06C9-1A57-4DAE-9C94-C6F240CD3BD9}")));
      // Activator.CreateInstance needs a public parameterless constructor on the handler type.
      ISupportExternalRefactoring handler = (ISupportExternalRefactoring)Activator.CreateInstance(type);
      foreach (Type op in new[] { typeof(IRefactoringRenameVariableOperation), typeof(IRefactoringRemoveVariableOperation) })
        Console.WriteLine("Supports " + op.Name + ": " + handler.Supports(op, typeof(TraceObject), new Type[0]));

      // The meta object gets its own new GUID, different from the rename's signature GUID, because
      // the refactoring tests expect a rename whose signature GUID is the object's own to leave
      // the texts unchanged.
      IMetaObject mo = new MetaObject(to, Guid.NewGuid());
      Print("Before", tr);
      Perform(handler, mo, new RenameVariableOperation(Guid.NewGuid(), "nCount", "nCounter"), 0, "PLC_PRG.nCount");
      Print("After renaming nCount to nCounter", tr);
      // bRun is still recorded variable 2, since the rename before it removed nothing.
      Perform(handler, mo, new RemoveVariableOperation(), 2, "PLC_PRG.bRun");
      Print("After deleting bRun", tr);
    }

    // References to stAccess, as written, in the condition and in recorded variable nVar.
    static void Perform(ISupportExternalRefactoring handler, IMetaObject mo, IRefactoringOperation op, int nVar, string stAccess)
    {
      short nOffset = (short)((TraceObject)mo.Object).Record.stCondition.IndexOf(stAccess);
      // Both nodes carry the same operation and the length of the whole access text, 14 for
      // PLC_PRG.nCount; the condition node uses variable index -1 because the condition belongs to
      // no recorded variable.
      handler.Perform(new RefactoringExecutionPerformerEventArgs(), mo, new CrossRefCollection {
        { new CrossReferenceNode(TraceObject.EncodePosition(-1, InputPosition.PosCondition, nOffset), 0, (short)stAccess.Length), op },
        { new CrossReferenceNode(TraceObject.EncodePosition(nVar, InputPosition.PosVariableName, 0), 0, (short)stAccess.Length), op } });
    }

    static void Print(string stTitle, ITraceRecord tr)
    {
      Console.WriteLine("{0}:\n  trigger {1}, level {2}\n  condition {3}\n  variables {4}", stTitle, tr.stTriggerVariable,
        tr.stTriggerLevel, tr.stCondition, string.Join(", ", tr.VariableList.Select(v => v.stVariableName)));
    }
  }
}
