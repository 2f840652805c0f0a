/*
 * Applies rename and remove-variable refactorings to the text fields of a trace object's record.
 * Supports limits this to trace objects and five operation kinds. Perform walks each
 * cross-reference, decodes its source position into one record field, and edits that field's text
 * through get, set and remove delegates. Variable removals are only collected during the loop and
 * applied afterwards, so list indexes stay stable while references are still being processed.
 */
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics;

namespace PELTELOR.ElreVia.TraceObject.Refactoring
{
  [TypeGuid("{236C06C9-1A57-4DAE-9C94-C6F240CD3BD9}")]
  class TraceRefactoring : ISupportExternalRefactoring
  {
    public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes)
    {
      // Operation types match by IsAssignableFrom, so interfaces derived from these also qualify;
      // any other object type yields false.
      return (objectType == typeof(TraceObject)) &&
        (
        typeof(IRefactoringRenameSignatureOperation).IsAssignableFrom(operation) ||
        typeof(IRefactoringRenameVariableOperation).IsAssignableFrom(operation) ||
        typeof(IRefactoringRenamePropertyOperation).IsAssignableFrom(operation) ||
        typeof(IRefactoringRenameLanguageModelProvidingObjectOperation).IsAssignableFrom(operation) ||
        typeof(IRefactoringRemoveVariableOperation).IsAssignableFrom(operation)
        );
    }

    public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences)
    {
      List<int> varsToRemove = new List<int>();
      foreach (ICrossReferenceNode node in crossReferences)
      {
        IRefactoringOperation op = crossReferences.GetOperationFor(node);
        IRefactoringRenameOperation ropRename = op as IRefactoringRenameOperation;
        Guid objGuidToRename = Guid.Empty;
        // The renamed object's guid comes from the signature for variable, signature and property
        // renames, or from the operation itself for object renames; other rename kinds keep
        // Guid.Empty.
        if (ropRename is IRefactoringRenameVariableOperation || ropRename is IRefactoringRenameSignatureOperation || ropRename is IRefactoringRenamePropertyOperation)
        {
          objGuidToRename = ropRename.Signature.ObjectGuid; 
        }
        else if (ropRename is IRefactoringRenameLanguageModelProvidingObjectOperation)
        {
          objGuidToRename = ((IRefactoringRenameLanguageModelProvidingObjectOperation)ropRename).ObjectGuid;
        }

        // Renames whose target is this trace object itself are skipped; only references to other
        // objects are rewritten in the record text.
        if ((ropRename != null) && (objGuidToRename != mo.ObjectGuid))
        {
          RenameTraceXRef(mo, node, ropRename.OldName, ropRename.NewName);
        }
        IRefactoringRemoveVariableOperation ropRemove = op as IRefactoringRemoveVariableOperation;
        if (ropRemove != null)
        {
          RemoveTraceXRef(mo, node, ropRemove, varsToRemove);
        }
      }
      ITraceRecord tr = ((TraceObject)mo.Object).Record;
      // Sorting and then removing from the highest index down keeps the remaining indexes valid:
      // for collected [3, 1], index 3 is removed before 1.
      varsToRemove.Sort();
      for (int i = varsToRemove.Count - 1; i >= 0; i--)
      {
        tr.VariableList.RemoveAt(varsToRemove[i]);
      }

      // Always reports success; problems surface as exceptions thrown by the helpers.
      return true;
    }

    /// <summary>
    /// Maps the reference's decoded position to one text field of the record and passes matching
    /// accessors to RemoveXRef; the meta object is asserted to be open for modification.
    /// </summary>
    private void RemoveTraceXRef(IMetaObject mo, ICrossReferenceNode node, IRefactoringRemoveVariableOperation removeOP, IList<int> varsToRemove)
    {
      Debug.Assert(mo != null && mo.IsToModify);
      ISourcePosition pos = node.AccessInfo.Position;

      int nVar;
      InputPosition inputPos;
      short nOffset;

      if (!TraceObject.DecodePosition(pos.Position, out nVar, out inputPos, out nOffset))
        throw new ArgumentException("Invalid source position");

      TraceObject to = (TraceObject)mo.Object;
      ITraceRecord tr = to.Record;
      int nVarCount = tr.VariableList.Count;

      Func<string> get;
      Action<string> set;
      Action remove;

      // A variable index of -1 addresses record-level fields; a non-negative index must lie within
      // the variable list and point at a variable name. Any other combination throws.
      if (nVar == -1 && inputPos == InputPosition.PosTriggerVariable)
      {
        get = delegate { return tr.stTriggerVariable; };
        set = delegate(string s) { tr.stTriggerVariable = s; };
        remove = delegate { tr.stTriggerVariable = ""; };
      }
      else if (nVar == -1 && inputPos == InputPosition.PosLevelVariable)
      {
        get = delegate { return tr.stTriggerLevel; };
        set = delegate(string s) { tr.stTriggerLevel = s; };
        remove = delegate { tr.stTriggerLevel = ""; };
      }
      else if (nVar == -1 && inputPos == InputPosition.PosCondition)
      {
        get = delegate { return tr.stCondition; };
        set = delegate(string s) { tr.stCondition = s; };
        remove = delegate { tr.stCondition = ""; };
      }
      else if (0 <= nVar && nVar < nVarCount && inputPos == InputPosition.PosVariableName)
      {
        get = delegate { return tr.VariableList[nVar].stVariableName; };
        set = delegate(string s) { tr.VariableList[nVar].stVariableName = s; };
        // Removing a variable entry is only recorded here; Perform deletes it after all references
        // are handled.
        remove = delegate { varsToRemove.Add(nVar); };
      }
      else
        throw new ArgumentException("Remove not suported for this position");

      // The span start is the decoded offset plus the node's PositionOffset, narrowed to short.
      RemoveXRef(get, set, remove, (short)(nOffset + pos.PositionOffset), pos.Length, removeOP);
    }

    /// <summary>
    /// For s = "a+b" with offset 2 and length 1 the text becomes "a+_REFACTOR_"; offset 0 with
    /// length 3 covers the whole text and calls remove instead.
    /// </summary>
    private static void RemoveXRef(Func<string> get, Action<string> set, Action remove, short nOffset, short nLength, IRefactoringRemoveVariableOperation removeOP)
    {
      string s = get();

      // When the reference covers the whole text the entry is cleared or removed; otherwise the
      // referenced span is replaced by a marker.
      if (nOffset == 0 && nLength == s.Length)
      {
        remove();
        return;
      }

      set(Prefix(s, nOffset) + "_REFACTOR_" + Suffix(s, nOffset + nLength));
    }

    /// <summary>
    /// Uses the same position-to-field mapping as RemoveTraceXRef but without a remove action; the
    /// exact span is then found by searching for the old name.
    /// </summary>
    private void RenameTraceXRef(IMetaObject mo, ICrossReferenceNode crn, string stOldName, string stNewName)
    {
      Debug.Assert(mo != null && mo.IsToModify);
      ISourcePosition crPos = crn.AccessInfo.Position;

      int nVar;
      InputPosition inputPos;
      short nOffset;

      if (!TraceObject.DecodePosition(crPos.Position, out nVar, out inputPos, out nOffset))
        throw new ArgumentException("Invalid source position");

      TraceObject to = (TraceObject)mo.Object;
      ITraceRecord tr = to.Record;
      int nVarCount = tr.VariableList.Count;

      Func<string> get;
      Action<string> set;
      if (nVar == -1 && inputPos == InputPosition.PosTriggerVariable)
      {
        get = delegate { return tr.stTriggerVariable; };
        set = delegate(string s) { tr.stTriggerVariable = s; };
      }
      else if (nVar == -1 && inputPos == InputPosition.PosLevelVariable)
      {
        get = delegate { return tr.stTriggerLevel; };
        set = delegate(string s) { tr.stTriggerLevel = s; };
      }
      else if (nVar == -1 && inputPos == InputPosition.PosCondition)
      {
        get = delegate { return tr.stCondition; };
        set = delegate(string s) { tr.stCondition = s; };
      }
      else if (0 <= nVar && nVar < nVarCount && inputPos == InputPosition.PosVariableName)
      {
        get = delegate { return tr.VariableList[nVar].stVariableName; };
        set = delegate(string s) { tr.VariableList[nVar].stVariableName = s; };
      }
      else
        throw new ArgumentException("Rename not suported for this position");

      RenameXRef(get, set, (short)(nOffset + crPos.PositionOffset), stOldName, stNewName);
    }

    /// <summary>
    /// Searches for the first occurrence of the old name at or after the offset; if none is found
    /// the text is left unchanged. For "x+foo", offset 2, renaming "foo" to "bar": found at 2,
    /// suffix starts at 5, result "x+bar".
    /// </summary>
    private static void RenameXRef(Func<string> get, Action<string> set, short nOffset, string stOldName, string stNewName)
    {
      string st = get();
      int nFound = st.IndexOf(stOldName, nOffset);

      if (0 <= nFound)
      {
        // The span replaced is the old name where it was found.
        int nSuffixStart = nFound + stOldName.Length;
        set(Prefix(st, nFound) + stNewName + Suffix(st, nSuffixStart));
      }
    }

    /// <summary>
    /// Both helpers wrap Substring and throw ArgumentOutOfRangeException when the bounds fall
    /// outside the string.
    /// </summary>
    private static string Prefix(string st, int nLength)
    {
      return st.Substring(0, nLength);
    }

    private static string Suffix(string st, int nStartPos)
    {
      return st.Substring(nStartPos, st.Length - nStartPos);
    }
  }
}
