// Stand-in for the IDE's API (a host program, not rebuilt): what the plug-in uses and the IDE creates.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Utilities { }
namespace PELTELOR.ElreVia.Online { }
namespace PELTELOR.ElreVia.LanguageModelUtilities { }

namespace PELTELOR.ElreVia.Core.Components
{
  public class TypeGuidAttribute : Attribute
  {
    public TypeGuidAttribute(string stGuid) { Guid = new Guid(stGuid); }
    public Guid Guid { get; }
  }
}

namespace PELTELOR.ElreVia.Core.Objects
{
  public interface IMetaObject
  {
    Guid ObjectGuid { get; }
    object Object { get; }
    bool IsToModify { get; }
  }

  public class MetaObject : IMetaObject
  {
    public MetaObject(object obj, Guid objectGuid) { Object = obj; ObjectGuid = objectGuid; }
    public Guid ObjectGuid { get; }
    public object Object { get; }
    public bool IsToModify { get { return true; } }
  }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
  public interface ISourcePosition
  {
    long Position { get; }
    short PositionOffset { get; }
    short Length { get; }
  }

  public interface IAccessInfo { ISourcePosition Position { get; } }
  public interface ICrossReferenceNode { IAccessInfo AccessInfo { get; } }
  public interface ISignature { Guid ObjectGuid { get; } }

  public class CrossReferenceNode : ICrossReferenceNode, IAccessInfo, ISourcePosition
  {
    public CrossReferenceNode(long position, short positionOffset, short length)
    {
      Position = position;
      PositionOffset = positionOffset;
      Length = length;
    }
    public IAccessInfo AccessInfo { get { return this; } }
    ISourcePosition IAccessInfo.Position { get { return this; } }
    public long Position { get; }
    public short PositionOffset { get; }
    public short Length { get; }
  }
}

namespace PELTELOR.ElreVia.Refactoring
{
  public interface ISupportExternalRefactoring
  {
    bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes);
    bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences);
  }

  public class RefactoringExecutionPerformerEventArgs : EventArgs { }

  public interface IRefactoringOperation { }

  public interface IRefactoringRenameOperation : IRefactoringOperation
  {
    ISignature Signature { get; }
    string OldName { get; }
    string NewName { get; }
  }

  public interface IRefactoringRenameVariableOperation : IRefactoringRenameOperation { }
  public interface IRefactoringRenameSignatureOperation : IRefactoringRenameOperation { }
  public interface IRefactoringRenamePropertyOperation : IRefactoringRenameOperation { }
  public interface IRefactoringRenameLanguageModelProvidingObjectOperation : IRefactoringRenameOperation { Guid ObjectGuid { get; } }
  public interface IRefactoringRemoveVariableOperation : IRefactoringOperation { }

  public interface ICrossRefCollection : IEnumerable<ICrossReferenceNode>
  {
    IRefactoringOperation GetOperationFor(ICrossReferenceNode node);
  }

  public class CrossRefCollection : List<ICrossReferenceNode>, ICrossRefCollection
  {
    private readonly Dictionary<ICrossReferenceNode, IRefactoringOperation> _ops = new Dictionary<ICrossReferenceNode, IRefactoringOperation>();
    public void Add(ICrossReferenceNode node, IRefactoringOperation op) { Add(node); _ops[node] = op; }
    public IRefactoringOperation GetOperationFor(ICrossReferenceNode node) { return _ops[node]; }
  }

  public class RenameVariableOperation : IRefactoringRenameVariableOperation, ISignature
  {
    public RenameVariableOperation(Guid objectGuid, string oldName, string newName)
    {
      ObjectGuid = objectGuid;
      OldName = oldName;
      NewName = newName;
    }
    public ISignature Signature { get { return this; } }
    public Guid ObjectGuid { get; }
    public string OldName { get; }
    public string NewName { get; }
  }

  public class RemoveVariableOperation : IRefactoringRemoveVariableOperation { }
}
