/*
 * Tests TraceRefactoring by encoding text places with TraceObject.EncodePosition into
 * cross-reference nodes, passing them with one operation to Perform on a single trace object, and
 * comparing every text of its record joined with '|'. xUnit builds a new instance for each test,
 * so each test starts with an empty record.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TraceObject.Refactoring;
using Xunit;

namespace PELTELOR.ElreVia.TraceObject.Tests
{
  public class TraceRefactoringTests
  {
    private readonly ISupportExternalRefactoring _handler = new TraceRefactoring();
    private readonly IMetaObject _mo = new MetaObject(new TraceObject(), Guid.NewGuid());

    [Fact]
    public void SupportsRenamesAndVariableRemovalOfTraceObjectsOnly()
    {
      Type[] ops = { typeof(IRefactoringRenameSignatureOperation), typeof(IRefactoringRenameVariableOperation),
        typeof(IRefactoringRenamePropertyOperation), typeof(IRefactoringRenameLanguageModelProvidingObjectOperation),
        typeof(IRefactoringRemoveVariableOperation) };
      // The five rename and removal operations are expected to be supported for TraceObject, but
      // not for TraceRecord as object type, nor for the base rename interface.
      Assert.All(ops, op => Assert.True(_handler.Supports(op, typeof(TraceObject), new Type[0])));
      Assert.False(_handler.Supports(ops[1], typeof(TraceRecord), new Type[0]));
      Assert.False(_handler.Supports(typeof(IRefactoringRenameOperation), typeof(TraceObject), new Type[0]));
    }

    [Fact]
    public void RenameRewritesEveryTextButNotForTheTraceObjectItself()
    {
      SetRecord("PLC_PRG.nCount", "10 + PLC_PRG.nCount", "PLC_PRG.nCount > 10 AND PLC_PRG.bRun", "PLC_PRG.rTemp", "PLC_PRG.nCount");
      // Offset 5 skips '10 + ' in the level text; length 14 is that of PLC_PRG.nCount, and
      // variable 1 is the second recorded one.
      ICrossReferenceNode[] refs = { Ref(-1, InputPosition.PosTriggerVariable, 0, 14), Ref(-1, InputPosition.PosLevelVariable, 5, 14),
        Ref(-1, InputPosition.PosCondition, 0, 14), Ref(1, InputPosition.PosVariableName, 0, 14) };

      string stBefore = Texts();
      // A signature GUID equal to the meta object's own is expected to change nothing.
      Perform(new RenameVariableOperation(_mo.ObjectGuid, "nCount", "nCounter"), refs);
      Assert.Equal(stBefore, Texts());

      Perform(new RenameVariableOperation(Guid.NewGuid(), "nCount", "nCounter"), refs);
      Assert.Equal("PLC_PRG.nCounter|10 + PLC_PRG.nCounter|PLC_PRG.nCounter > 10 AND PLC_PRG.bRun|PLC_PRG.rTemp|PLC_PRG.nCounter", Texts());
    }

    [Fact]
    public void RemoveClearsWholeTextsMarksPartsAndRemovesRecordedVariables()
    {
      // The recorded variables are bRun at 0, rTemp at 1 and bRun at 2; in the condition, bRun
      // starts at 24, after the 14 characters of PLC_PRG.nCount and the ten of ' > 10 AND '.
      SetRecord("PLC_PRG.bRun", "", "PLC_PRG.nCount > 10 AND PLC_PRG.bRun", "PLC_PRG.bRun", "PLC_PRG.rTemp", "PLC_PRG.bRun");

      Perform(new RemoveVariableOperation(), Ref(-1, InputPosition.PosTriggerVariable, 0, 12),
        Ref(-1, InputPosition.PosCondition, 24, 12), Ref(0, InputPosition.PosVariableName, 0, 12), Ref(2, InputPosition.PosVariableName, 0, 12));
      // The trigger node covered its whole text and empties it, the condition part becomes
      // _REFACTOR_, and variables 0 and 2, indexed as they were before removal, are gone.
      Assert.Equal("||PLC_PRG.nCount > 10 AND _REFACTOR_|PLC_PRG.rTemp", Texts());
    }

    [Fact]
    public void PositionsThatAddressNoTextThrow()
    {
      Assert.Throws<ArgumentException>(() => Perform(new RenameVariableOperation(Guid.NewGuid(), "bRun", "bOn"), Ref(-1, (InputPosition)9, 0, 12)));
      // The record is empty here, so variable 0 does not exist.
      Assert.Throws<ArgumentException>(() => Perform(new RemoveVariableOperation(), Ref(0, InputPosition.PosVariableName, 0, 12)));
    }

    private static ICrossReferenceNode Ref(int nVar, InputPosition inputPos, short nOffset, short nLength)
    {
      return new CrossReferenceNode(TraceObject.EncodePosition(nVar, inputPos, nOffset), 0, nLength);
    }

    private void Perform(IRefactoringOperation op, params ICrossReferenceNode[] nodes)
    {
      CrossRefCollection refs = new CrossRefCollection();
      foreach (ICrossReferenceNode node in nodes)
        refs.Add(node, op);
      Assert.True(_handler.Perform(new RefactoringExecutionPerformerEventArgs(), _mo, refs));
    }

    private void SetRecord(string stTrigger, string stLevel, string stCondition, params string[] variables)
    {
      ITraceRecord tr = ((TraceObject)_mo.Object).Record;
      tr.stTriggerVariable = stTrigger;
      tr.stTriggerLevel = stLevel;
      tr.stCondition = stCondition;
      foreach (string st in variables)
        tr.VariableList.Add(new TraceVariable(st));
    }

    private string Texts()
    {
      ITraceRecord tr = ((TraceObject)_mo.Object).Record;
      return string.Join("|", new[] { tr.stTriggerVariable, tr.stTriggerLevel, tr.stCondition }.Concat(tr.VariableList.Select(v => v.stVariableName)));
    }
  }
}
