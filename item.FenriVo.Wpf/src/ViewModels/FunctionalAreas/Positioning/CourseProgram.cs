/*
 * Builds and edits a positioning course program shown as trees of position nodes, where each node
 * can link to up to two successor positions. Position records come from the service. RefreshTrees
 * rebuilds the trees from those records and reuses node objects where it can. Every structural or
 * data change is written back through SetPositionData before the trees are rebuilt. One semaphore
 * lets only one rebuild or structural edit run at a time, through Execute or InitializeTrees. A
 * second semaphore serializes swapping the edited node. Model change handlers keep trigger labels,
 * trigger activity, slider limits and teach-in values in step with the device.
 */
using item.FenriVo.Models.DataObjects;
using item.FenriVo.Models.InitialOperation;
using item.FenriVo.Models.Positioning;
using item.FenriVo.Services;
using item.FenriVo.Translation;
using item.FenriVo.Wpf.Controls;
using item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using LanriRen.AFW.Shared;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.Positioning
{
   /// <summary>
   /// Page view model for the course program. Selection, editing, drag-and-drop restructuring and
   /// movement commands all go through the command bindings set up in the constructor.
   /// </summary>
   public class CourseProgram : FunctionalPage
   {
      #region Constant Values

      /// <summary>
      /// Each command object is fetched once per type through GetResource, keyed by its own field
      /// name. InitializeCommandBindings attaches this instance's handlers to these shared objects.
      /// </summary>
      private static readonly ICommand AddRootNodeCommand = GetResource<ICommand>(nameof(AddRootNodeCommand));
      private static readonly ICommand DeleteAllPositionsCommand = GetResource<ICommand>(nameof(DeleteAllPositionsCommand));
      private static readonly ICommand BeginEditingCommand = GetResource<ICommand>(nameof(BeginEditingCommand));
      private static readonly ICommand EndEditingCommand = GetResource<ICommand>(nameof(EndEditingCommand));
      private static readonly ICommand ToggleSelectionCommand = GetResource<ICommand>(nameof(ToggleSelectionCommand));
      private static readonly ICommand SelectCommand = GetResource<ICommand>(nameof(SelectCommand));
      private static readonly ICommand SelectAndEditCommand = GetResource<ICommand>(nameof(SelectAndEditCommand));
      private static readonly ICommand SelectMultipleCommand = GetResource<ICommand>(nameof(SelectMultipleCommand));
      private static readonly ICommand SelectRangeCommand = GetResource<ICommand>(nameof(SelectRangeCommand));
      private static readonly ICommand SelectAdditionalRangeCommand = GetResource<ICommand>(nameof(SelectAdditionalRangeCommand));
      private static readonly ICommand DeselectAllCommand = GetResource<ICommand>(nameof(DeselectAllCommand));
      private static readonly ICommand AddTransitionCommand = GetResource<ICommand>(nameof(AddTransitionCommand));
      private static readonly ICommand RemoveTransitionCommand = GetResource<ICommand>(nameof(RemoveTransitionCommand));
      private static readonly ICommand StartProgramWithPositionCommand = GetResource<ICommand>(nameof(StartProgramWithPositionCommand));
      private static readonly ICommand ApproachPositionCommand = GetResource<ICommand>(nameof(ApproachPositionCommand));
      private static readonly ICommand SetAsStartPositionCommand = GetResource<ICommand>(nameof(SetAsStartPositionCommand));
      private static readonly ICommand SetAsHomePositionCommand = GetResource<ICommand>(nameof(SetAsHomePositionCommand));
      private static readonly ICommand ResetPositionCommand = GetResource<ICommand>(nameof(ResetPositionCommand));
      private static readonly ICommand SetPositionModeToAbsoluteCommand = GetResource<ICommand>(nameof(SetPositionModeToAbsoluteCommand));
      private static readonly ICommand SetPositionModeToRelativeCommand = GetResource<ICommand>(nameof(SetPositionModeToRelativeCommand));
      private static readonly ICommand SetPositionModeToRelativeToTargetCommand = GetResource<ICommand>(nameof(SetPositionModeToRelativeToTargetCommand));
      private static readonly ICommand SetSignalModeStartToExecuteCommand = GetResource<ICommand>(nameof(SetSignalModeStartToExecuteCommand));
      private static readonly ICommand SetSignalModeStartToAppendCommand = GetResource<ICommand>(nameof(SetSignalModeStartToAppendCommand));
      private static readonly ICommand SetSignalModeStartToIgnoreCommand = GetResource<ICommand>(nameof(SetSignalModeStartToIgnoreCommand));
      private static readonly ICommand SetSignalModeNextToExecuteCommand = GetResource<ICommand>(nameof(SetSignalModeNextToExecuteCommand));
      private static readonly ICommand SetSignalModeNextToAppendCommand = GetResource<ICommand>(nameof(SetSignalModeNextToAppendCommand));
      private static readonly ICommand SetSignalModeNextToIgnoreCommand = GetResource<ICommand>(nameof(SetSignalModeNextToIgnoreCommand));
      private static readonly ICommand SetSignalModeStopToExecuteCommand = GetResource<ICommand>(nameof(SetSignalModeStopToExecuteCommand));
      private static readonly ICommand SetSignalModeStopToIgnoreCommand = GetResource<ICommand>(nameof(SetSignalModeStopToIgnoreCommand));
      private static readonly ICommand SetTransitionTypeToStaticCommand = GetResource<ICommand>(nameof(SetTransitionTypeToStaticCommand));
      private static readonly ICommand SetTransitionTypeToDynamicCommand = GetResource<ICommand>(nameof(SetTransitionTypeToDynamicCommand));
      private static readonly ICommand SetTransitionTypeToNoneCommand = GetResource<ICommand>(nameof(SetTransitionTypeToNoneCommand));
      private static readonly ICommand ToggleProgramCommand = GetResource<ICommand>(nameof(ToggleProgramCommand));
      private static readonly ICommand StartProgramCommand = GetResource<ICommand>(nameof(StartProgramCommand));
      private static readonly ICommand EndProgramCommand = GetResource<ICommand>(nameof(EndProgramCommand));
      private static readonly ICommand TestDriveStopCommand = GetResource<ICommand>(nameof(TestDriveStopCommand));
      private static readonly ICommand TestDriveJogForwardCommand = GetResource<ICommand>(nameof(TestDriveJogForwardCommand));
      private static readonly ICommand TestDriveJogBackwardCommand = GetResource<ICommand>(nameof(TestDriveJogBackwardCommand));
      private static readonly ICommand SetNext1TriggerCommand = GetResource<ICommand>(nameof(SetNext1TriggerCommand));
      private static readonly ICommand SetNext2TriggerCommand = GetResource<ICommand>(nameof(SetNext2TriggerCommand));
      private static readonly ICommand RemoveNodeCommand = GetResource<ICommand>(nameof(RemoveNodeCommand));
      private static readonly ICommand AppendNodeCommand = GetResource<ICommand>(nameof(AppendNodeCommand));
      private static readonly ICommand PrependNodeCommand = GetResource<ICommand>(nameof(PrependNodeCommand));
      private static readonly ICommand CreateTransitionCommand = GetResource<ICommand>(nameof(CreateTransitionCommand));

      #endregion

      #region Construction

      /// <summary>
      /// Used for connection checks, position reads and writes, deletes, resets and movement
      /// commands throughout the class.
      /// </summary>
      private IServiceInterface _service;

      /// <summary>
      /// The base page receives the course program model from the service, which the Model property
      /// later casts back. Trees are not loaded here; they are built when IsActive turns true.
      /// </summary>
      public CourseProgram(IServiceInterface service)
         : base(service.GetCourseProgram())
      {
         _service = service;
         Title = new TranslatedString("Title_CourseProgram");
         HelpResource = "PositioningCourseProgramHelp";

         HasHorizontalScrollBar = false;
         HasVerticalScrollBar = false;
         HasInternalMargin = false;

         InitializeCommandBindings();

         // These subscriptions feed the handlers in the event-handler regions, which react to
         // cache progress, slider changes, live position, end switches, digital inputs, trigger
         // configuration and controller data.
         Model.PositionCachePercentage.PropertyChanged += PositionCachePercentageChanged;
         DesiredPosition.PropertyChanged += DesiredPositionChanged;
         Model.CurrentPosition.PropertyChanged += CurrentPositionChanged;
         Model.MaximumPosition.PropertyChanged += EndSwitchPositionChanged;
         Model.MinimumPosition.PropertyChanged += EndSwitchPositionChanged;
         Model.DigitalInputs.PropertyChanged += DigitalInputsPropertyChanged;
         Model.Next1.PropertyChanged += Next1PropertyChanged;
         Model.Next2.PropertyChanged += Next2PropertyChanged;
         Model.ProductData.PropertyChanged += ProductDataChanged;
         SelectedNodes.CollectionChanged += SelectedNodesChanged;
         // Fills SelectableTriggers before any node exists, so GetTriggerLabel can resolve labels
         // when CreateTreeNode initializes new nodes.
         RefreshSelectableTriggers();
      }

      /// <summary>
      /// Registers each command with its handler. Most commands also get a can-execute predicate.
      /// Movement commands require a service connection. Commands that act on a single node read
      /// SelectedNodes.First(), which SingleNodeSelected guards so that exactly one node is
      /// selected.
      /// </summary>
      private void InitializeCommandBindings()
      {
         // The integer parameter is the waypoint index to move to when the axis is not already
         // moving.
         CommandHandler.Register<int>(ToggleProgramCommand,
            x => _service.IsConnected,
            x => ToggleProgram(x));

         CommandHandler.Register(StartProgramCommand,
            () => _service.IsConnected,
            () => StartProgramWithPosition(null));

         CommandHandler.Register(EndProgramCommand,
            () => _service.IsConnected,
            () => EndProgram());

         // Stop and jog send zero values for the three numeric arguments and pass true as the last
         // argument, as NormalStop does elsewhere in this class.
         CommandHandler.Register(TestDriveStopCommand,
            () => _service.IsConnected,
            () => _service.SendMovementCommand(MovementMode.NormalStop, 0, 0, 0, true));

         CommandHandler.Register(TestDriveJogForwardCommand,
            () => _service.IsConnected,
            () => _service.SendMovementCommand(MovementMode.JogForward, 0, 0, 0, true));

         CommandHandler.Register(TestDriveJogBackwardCommand,
            () => _service.IsConnected,
            () => _service.SendMovementCommand(MovementMode.JogBackwards, 0, 0, 0, true));

         CommandHandler.Register(AddRootNodeCommand,
            () => CreateTree());

         CommandHandler.Register(DeleteAllPositionsCommand,
            () => DeleteAllPositions());

         // Passing true sets HasEditFocus, so the edit area is asked to take keyboard focus.
         CommandHandler.Register(BeginEditingCommand,
            AnyNodeSelected,
            () => BeginEditing(true));

         CommandHandler.Register(EndEditingCommand,
            () => EndEditing());

         CommandHandler.Register<CourseTreeNode>(ToggleSelectionCommand,
            x => ToggleSelection(x));

         CommandHandler.Register<CourseTreeNode>(SelectCommand,
            x => Select(x, false));

         CommandHandler.Register<CourseTreeNode>(SelectAndEditCommand,
            x => Select(x, true));

         // The parameter can be any collection; only CourseTreeNode items are kept, and each one
         // has its selection toggled.
         CommandHandler.Register<IEnumerable>(SelectMultipleCommand,
            x => Select(x.OfType<CourseTreeNode>()));

         CommandHandler.Register<CourseTreeNode>(SelectRangeCommand,
            x => SelectRange(x, false));

         CommandHandler.Register<CourseTreeNode>(SelectAdditionalRangeCommand,
            x => SelectRange(x, true));

         CommandHandler.Register(ApplicationCommands.SelectAll,
            () => SelectAll());

         CommandHandler.Register(DeselectAllCommand,
            () => DeselectAll());

         CommandHandler.Register(ApplicationCommands.Copy,
            SingleNodeSelected,
            () => CopyPosition(SelectedNodes.First()));

         CommandHandler.Register(ApplicationCommands.Paste,
            SingleNodeSelected,
            () => PastePosition(SelectedNodes.First()));

         // Delete and reset receive a snapshot list, because DeleteInternal removes nodes from
         // SelectedNodes while the delete is running. The snapshot keeps that set from changing
         // under an ongoing enumeration.
         CommandHandler.Register(ApplicationCommands.Delete,
            AnyNodeSelected,
            () => DeletePosition(SelectedNodes.ToList()));

         CommandHandler.Register(ResetPositionCommand,
            AnyNodeSelected,
            () => ResetPosition(SelectedNodes.ToList()));

         CommandHandler.Register(AddTransitionCommand,
            SingleNodeSelected,
            () => AddTransition(SelectedNodes.First()));

         CommandHandler.Register(RemoveTransitionCommand,
            SingleNodeSelected,
            () => RemoveTransition(SelectedNodes.First()));

         CommandHandler.Register(StartProgramWithPositionCommand,
            SingleNodeSelected,
            () => StartProgramWithPosition(SelectedNodes.First()));

         CommandHandler.Register(ApproachPositionCommand,
            SingleNodeSelected,
            () => ApproachPosition(SelectedNodes.First()));

         // Disabled when the single selected node is already the start position; the home position
         // command below follows the same rule.
         CommandHandler.Register(SetAsStartPositionCommand,
            () => SingleNodeSelected() && !SelectedNodes.First().IsStartPosition,
            () => SetAsStartPosition(SelectedNodes.First()));

         CommandHandler.Register(SetAsHomePositionCommand,
            () => SingleNodeSelected() && !SelectedNodes.First().IsHomePosition,
            () => SetAsHomePosition(SelectedNodes.First()));

         CommandHandler.Register(SetPositionModeToAbsoluteCommand,
            SingleNodeSelected,
            () => SetPositionMode(SelectedNodes.First(), PositionMode.Absolute));

         CommandHandler.Register(SetPositionModeToRelativeCommand,
            SingleNodeSelected,
            () => SetPositionMode(SelectedNodes.First(), PositionMode.Relative));

         CommandHandler.Register(SetPositionModeToRelativeToTargetCommand,
            SingleNodeSelected,
            () => SetPositionMode(SelectedNodes.First(), PositionMode.RelativeToTarget));

         CommandHandler.Register(SetSignalModeStartToExecuteCommand,
            SingleNodeSelected,
            () => SetSignalModeStart(SelectedNodes.First(), SignalMode.ExecuteProgram));

         CommandHandler.Register(SetSignalModeStartToAppendCommand,
            SingleNodeSelected,
            () => SetSignalModeStart(SelectedNodes.First(), SignalMode.AppendProgram));

         CommandHandler.Register(SetSignalModeStartToIgnoreCommand,
            SingleNodeSelected,
            () => SetSignalModeStart(SelectedNodes.First(), SignalMode.Ignore));

         CommandHandler.Register(SetSignalModeNextToExecuteCommand,
            SingleNodeSelected,
            () => SetSignalModeNext(SelectedNodes.First(), SignalMode.ExecuteProgram));

         CommandHandler.Register(SetSignalModeNextToAppendCommand,
            SingleNodeSelected,
            () => SetSignalModeNext(SelectedNodes.First(), SignalMode.AppendProgram));

         CommandHandler.Register(SetSignalModeNextToIgnoreCommand,
            SingleNodeSelected,
            () => SetSignalModeNext(SelectedNodes.First(), SignalMode.Ignore));

         CommandHandler.Register(SetSignalModeStopToExecuteCommand,
            SingleNodeSelected,
            () => SetSignalModeStop(SelectedNodes.First(), SignalMode.ExecuteProgram));

         CommandHandler.Register(SetSignalModeStopToIgnoreCommand,
            SingleNodeSelected,
            () => SetSignalModeStop(SelectedNodes.First(), SignalMode.Ignore));

         CommandHandler.Register(SetTransitionTypeToStaticCommand,
            SingleNodeSelected,
            () => SetTransitionTypeToStatic(SelectedNodes.First()));

         CommandHandler.Register(SetTransitionTypeToDynamicCommand,
            SingleNodeSelected,
            () => SetTransitionTypeToDynamic(SelectedNodes.First()));

         CommandHandler.Register(SetTransitionTypeToNoneCommand,
            SingleNodeSelected,
            () => SetTransitionTypeToNone(SelectedNodes.First()));

         // The two triggers may not use the same nonzero input, but 0 is always allowed. For
         // example, with Next2 at 4, setting Next1 to 4 is disabled, while setting it to 0 or 2 is
         // allowed.
         CommandHandler.Register<int>(SetNext1TriggerCommand,
            x => x == 0 || x != Model.Next2.Value,
            x => Model.Next1.Value = x);

         CommandHandler.Register<int>(SetNext2TriggerCommand,
            x => x == 0 || x != Model.Next1.Value,
            x => Model.Next2.Value = x);

         CommandHandler.Register<double>(NavigationCommands.Zoom,
            x => SetZoomLevel(x));

         CommandHandler.Register(NavigationCommands.IncreaseZoom,
            () => IncreaseZoomLevel());

         CommandHandler.Register(NavigationCommands.DecreaseZoom,
            () => DecreaseZoomLevel());

         // Removing by drag is allowed when the source has a parent or a successor. A root without
         // successors is already a tree of its own.
         CommandHandler.Register<DragDropParameter>(RemoveNodeCommand,
            x => x.GetSourceNode().Parent != null || x.GetSourceNode().Next1 != null,
            x => RemoveNode(x.GetSourceNode()));

         // Prepending needs a distinct target that is not already a direct successor of the
         // source. The source must also not be a duplicate, because a duplicate node carries no
         // links of its own.
         CommandHandler.Register<DragDropParameter>(PrependNodeCommand,
            x => x.Source != x.Target && x.GetSourceNode().Next1 != x.Target && x.GetSourceNode().Next2 != x.Target && !x.GetSourceNode().IsDuplicate,
            x => PrependNode(x.GetSourceNode(), x.GetTargetNode()));

         // Appending needs the target's first successor slot to be free, and the target must not
         // be a duplicate.
         CommandHandler.Register<DragDropParameter>(AppendNodeCommand,
            x => x.Source != x.Target && x.GetTargetNode().Next1 == null && !x.GetTargetNode().IsDuplicate,
            x => AppendNode(x.GetSourceNode(), x.GetTargetNode()));

         // A second-successor link needs a target whose Next1 is set and whose Next2 is empty. The
         // source's parent must also not be the drop target.
         CommandHandler.Register<DragDropParameter>(CreateTransitionCommand,
            x => x.Source != x.Target && x.GetTargetNode().Next1 != null && x.GetTargetNode().Next2 == null && !(x.GetSourceNode().Parent == x.Target),
            x => CreateTransition(x.GetSourceNode(), x.GetTargetNode()));
      }

      #endregion

      #region Private Members

      /// <summary>
      /// Holds the records loaded during the current build, keyed by index. Finding an index here
      /// means that position is already placed in a tree, so CreateTreeNode makes later occurrences
      /// duplicate leaves. GetNextIndex also reads it to find a free index.
      /// </summary>
      private readonly Dictionary<int, PositionData> _data = new Dictionary<int, PositionData>();
      /// <summary>
      /// One slot only: it serializes tree rebuilds and structural edits. InitializeTrees reads its
      /// CurrentCount to skip a rebuild while another is running.
      /// </summary>
      private readonly SemaphoreSlim _refreshSemaphore = new SemaphoreSlim(1, 1);
      /// <summary>
      /// Serializes SetEditedPosition, so moving the data-change subscription from one node to
      /// another cannot interleave.
      /// </summary>
      private readonly SemaphoreSlim _selectionSemaphore = new SemaphoreSlim(1, 1);
      /// <summary>
      /// Completes when the device reports a full position cache, or with false when
      /// IsGodModeActive is switched on. InitializeTrees waits on it before loading.
      /// </summary>
      private TaskCompletionSource<bool> _cacheCompletion = new TaskCompletionSource<bool>();
      private double _zoomLevel = 1d;

      #endregion

      #region Private Properties

      private bool AnyNodeSelected()
      {
         return SelectedNodes.Count > 0;
      }

      private bool SingleNodeSelected()
      {
         return SelectedNodes.Count == 1;
      }

      /// <summary>
      /// True when no other node in any tree carries this node's model index. Enumerating each tree
      /// root yields all of its nodes. Callers use this to decide whether the service record can be
      /// deleted or must be kept.
      /// </summary>
      private bool IsUnique(CourseTreeNode node)
      {
         return Trees.SelectMany(x => x.Root).Any(x => x != node && x.Model.Index == node.Model.Index) == false;
      }

      /// <summary>
      /// Caches whatever the service returns, including null, so the index counts as visited.
      /// Dictionary.Add throws on a key that is already present, which is why CreateTreeNode checks
      /// _data before calling this.
      /// </summary>
      private async Task<PositionData> GetPositionData(int index)
      {
         var data = await _service.GetPositionData(index);
         _data.Add(index, data);

         return data;
      }

      /// <summary>
      /// In relative modes the slider spans plus or minus the travel range. For example, end
      /// switches at 10 and 110 give limits of -100 and 100. In absolute mode the end switch values
      /// are used directly.
      /// </summary>
      private void RefreshPositionLimits()
      {
         if (EditedPosition?.Model?.Mode == PositionMode.Relative || EditedPosition?.Model?.Mode == PositionMode.RelativeToTarget)
         {
            MaximumPosition = Math.Abs(Model.MaximumPosition.Value - Model.MinimumPosition.Value);
            MinimumPosition = -MaximumPosition;
         }
         else
         {
            MaximumPosition = Model.MaximumPosition.Value;
            MinimumPosition = Model.MinimumPosition.Value;
         }
      }

      #endregion

      #region Private Methods
      /// <summary>
      /// Takes the shared semaphore, shows the wait cursor, and restores both even when the action
      /// throws. The action must not call Execute itself, because SemaphoreSlim is not reentrant
      /// and its single slot is already held.
      /// </summary>
      private async Task Execute(Func<Task> action)
      {
         try
         {
            await _refreshSemaphore.WaitAsync();
            Mouse.OverrideCursor = Cursors.Wait;
            await action();
         }
         finally
         {
            Mouse.OverrideCursor = null;
            _refreshSemaphore.Release();
         }
      }

      /// <summary>
      /// Returns without doing anything if a rebuild already holds the semaphore. Otherwise it
      /// holds the semaphore while waiting for the cache task, so structural edits queue behind the
      /// initial load.
      /// </summary>
      private async void InitializeTrees()
      {
         if (_refreshSemaphore.CurrentCount > 0)
         {
            try
            {
               await _refreshSemaphore.WaitAsync(); //don't use Execute() here to avoid input freeze during complete cache
               await _cacheCompletion.Task;
               await RecreateTrees();
            }
            finally
            {
               _refreshSemaphore.Release();
            }
         }
      }

      /// <summary>
      /// Does a full rebuild from an empty state. The root of the first tree then becomes the
      /// selection, the range anchor and the highlighted node.
      /// </summary>
      private async Task RecreateTrees()
      {
         ClearTrees();
         await RefreshTrees();

         var firstTree = Trees.FirstOrDefault();

         if (firstTree != null)
         {
            SelectedNodes.Add(firstTree.Root);
            RecentlySelectedNode = firstTree.Root;
            firstTree.Root.IsHighlighted = true;
         }
      }

      /// <summary>
      /// Strips every node of its data and links and unsubscribes it, so nodes that are thrown away
      /// cannot trigger SetPositionIndex. Clearing EditedPosition first removes its data-change
      /// subscription. Clearing _data makes the next build load every record again.
      /// </summary>
      private void ClearTrees()
      {
         foreach (var node in Trees.SelectMany(x => x.Root))
         {
            node.SetNewData(null);
            node.Next1 = null;
            node.Next2 = null;
            node.PropertyChanged -= OnPositionPropertyChanged;
         }

         EditedPosition = null;
         SelectedNodes.Clear();
         Trees.Clear();
         _data.Clear();
      }

      /// <summary>
      /// The new node takes the next free index; loading its record puts that index into _data.
      /// NewPosition is then regenerated so the placeholder moves on to the following free index
      /// before the tree is added.
      /// </summary>
      private async Task CreateTree()
      {
         var node = await CreateTreeNode();
         Select(node, false);
         await SetPositionData(node);
         await GenerateNewPosition();

         Trees.Add(new CourseTree(node));
      }

      private async Task DeleteAllPositions()
      {
         await _service.DeleteAllPositions();
         RecreateTrees();
      }

      /// <summary>
      /// Uses the lowest index not yet present in _data. Creating the node loads the record and
      /// reserves that index for the rest of the build.
      /// </summary>
      private Task<CourseTreeNode> CreateTreeNode()
      {
         return CreateTreeNode(GetNextIndex());
      }

      /// <summary>
      /// Builds a node and, recursively, its successor subtrees. A node already shown for this
      /// index is reused and removed from existingNodes, so whatever remains there afterwards is
      /// obsolete. Otherwise a new node is created with the current trigger labels and shared model
      /// values. For example, with links 0→1 and 2→1, building 0 loads 1 as a child; building 2
      /// finds 1 already in _data and gives it a duplicate leaf with no children.
      /// </summary>
      private async Task<CourseTreeNode> CreateTreeNode(int index, Dictionary<int, CourseTreeNode> existingNodes = null)
      {
         CourseTreeNode node;

         if (existingNodes == null || !existingNodes.TryGetValue(index, out node))
         {
            node = new CourseTreeNode(index);
            node.Next1Trigger = GetTriggerLabel(Model.Next1.Value);
            node.Next2Trigger = GetTriggerLabel(Model.Next2.Value);
            node.IsNext1Active = IsNext1Active;
            node.IsNext2Active = IsNext2Active;
            node.StartPosition = Model.StartPosition;
            node.HomePosition = Model.HomePosition;
            node.ActiveWaypoint = Model.ActiveWaypoint;
            node.IsMoving = Model.IsMoving;
            // Only newly created nodes are subscribed here; nodes reused from existingNodes keep
            // their earlier subscription.
            node.PropertyChanged += OnPositionPropertyChanged;
         }
         else if (existingNodes != null)
         {
            existingNodes.Remove(index);
         }

         PositionData data;

         if (!_data.ContainsKey(index))
         {
            data = await GetPositionData(index);

            // Depth first: the whole Next1 subtree is loaded before Next2, so a position reachable
            // through both paths becomes a duplicate under Next2.
            node.Next1 = data != null && data.IndexNext1.HasValue ? await CreateTreeNode(data.IndexNext1.Value, existingNodes) : null;
            node.Next2 = data != null && data.IndexNext2.HasValue ? await CreateTreeNode(data.IndexNext2.Value, existingNodes) : null;
            node.IsDuplicate = false;
         }
         else
         {
            data = _data[node.PositionIndex];
            node.Next1 = null;
            node.Next2 = null;
            node.IsDuplicate = true;
         }

         // With IsGodModeActive, a missing record is replaced by a blank one so the node can still
         // be shown and edited. Otherwise a node without a record keeps no data.
         if (data == null && Options.IsGodModeActive)
         {
            data = new PositionData(index);
         }

         if (data != null)
         {
            node.SetNewData(data);
            node.PositionIndex = data.Index;
         }

         return node;
      }

      /// <summary>
      /// When offline with IsGodModeActive, only the placeholder is regenerated. Otherwise all
      /// records are reloaded and reconciled with the nodes already displayed.
      /// </summary>
      private async Task RefreshTrees()
      {
         if (!_service.IsConnected && Options.IsGodModeActive)
         {
            await GenerateNewPosition();
         }
         else
         {
            _data.Clear();

            // Maps each index to one node that is already displayed. The stable sort puts
            // non-duplicates first, so they are preferred. Nodes whose PositionIndex differs from
            // their model index are left out, because those are being renumbered.
            var existingNodes = Trees
               .OrderBy(x => x.Root.PositionIndex)
               .SelectMany(x => x.Root)
               .OrderBy(x => x.IsDuplicate)
               .Where(x => x.PositionIndex == x.Model.Index)
               .GroupBy(x => x.PositionIndex)
               .ToDictionary(x => x.Key, x => x.First());

            // The ToDictionary below throws if the service returns two records with the same
            // index.
            var positions = await _service.GetModifiedPositions();
            var duplicates = positions.ToDictionary(x => x.Index);
            var roots = new List<CourseTreeNode>();

            // Removes every position that is some record's successor; the positions left over are
            // true roots.
            foreach (var data in positions)
            {
               if (data.IndexNext1.HasValue)
                  duplicates.Remove(data.IndexNext1.Value);
               if (data.IndexNext2.HasValue)
                  duplicates.Remove(data.IndexNext2.Value);
            }

            // True roots are built first so each chain starts at its head. The second pass picks
            // up positions not yet visited, such as a cycle 0→1→0 where every position is a
            // successor. There, 0 becomes the root and its successor 1 links back to a duplicate
            // of 0.
            foreach (var data in duplicates.Values)
            {
               if (!_data.ContainsKey(data.Index))
                  roots.Add(await CreateTreeNode(data.Index, existingNodes));
            }

            foreach (var data in positions)
            {
               if (!_data.ContainsKey(data.Index))
                  roots.Add(await CreateTreeNode(data.Index, existingNodes));
            }

            // Nodes not reused in this build are dropped from the selection and unsubscribed.
            foreach (var node in existingNodes.Values)
            {
               SelectedNodes.Remove(node);
               node.PropertyChanged -= OnPositionPropertyChanged;
            }

            UpdateTreeData(roots);
            await GenerateNewPosition();
         }
      }

      /// <summary>
      /// Matches new roots to existing trees by root index and swaps the root into the existing
      /// CourseTree object. Unmatched roots get new trees, and trees that were not matched are
      /// removed.
      /// </summary>
      private void UpdateTreeData(IEnumerable<CourseTreeNode> roots)
      {
         var existing = Trees.OrderBy(x => x.Root.PositionIndex).ToList();

         foreach (var root in roots)
         {
            var tree = existing.FirstOrDefault(x => x.Root.PositionIndex == root.PositionIndex);

            if (tree != null)
            {
               existing.Remove(tree);
               tree.Root = root;
            }
            else
            {
               Trees.Add(new CourseTree(root));
            }
         }

         foreach (var tree in existing)
         {
            Trees.Remove(tree);
         }
      }

      //can't use CreateTree here because NewPosition is used as add command in UI
      private async Task GenerateNewPosition()
      {
         // Releases the previous placeholder in the same way ClearTrees releases nodes.
         if (NewPosition != null)
         {
            NewPosition.SetNewData(null);
            NewPosition.Next1 = null;
            NewPosition.Next2 = null;
            NewPosition.PropertyChanged -= OnPositionPropertyChanged;
         }

         // Removing the index from _data afterwards keeps the placeholder from counting as placed.
         // As a result, it is not marked as a duplicate and its index stays free for GetNextIndex.
         NewPosition = await CreateTreeNode();

         _data.Remove(NewPosition.PositionIndex);
      }

      /// <summary>
      /// Returns the lowest index not in _data, searching no higher than 255. For example, with 0,
      /// 1 and 3 loaded it returns 2. If 0 through 254 are all taken, it returns 255 whether or not
      /// 255 is free.
      /// </summary>
      private int GetNextIndex()
      {
         var index = 0;

         while (_data.ContainsKey(index) && index < 255)
         {
            index++;
         }

         return index;
      }

      #endregion

      #region Node Handling

      /// <summary>
      /// Adds the node if it was not selected and removes it if it was; either way the node is
      /// highlighted. While an edit is open, it first waits for the dispatcher to finish all work
      /// above ApplicationIdle priority, and then reopens editing for the new selection.
      /// </summary>
      private async void ToggleSelection(CourseTreeNode node)
      {
         if (!SelectedNodes.Remove(node))
         {
            SelectedNodes.Add(node);
            RecentlySelectedNode = node;
         }

         node.IsHighlighted = true;

         if (EditedPosition != null)
         {
            await Dispatcher.CurrentDispatcher.InvokeAsync(() => { }, DispatcherPriority.ApplicationIdle);
         }

         BeginEditing();
      }

      /// <summary>
      /// Replaces the whole selection with one node and makes it the range anchor.
      /// </summary>
      private void Select(CourseTreeNode node, bool beginEditing)
      {
         SelectedNodes.Clear();
         SelectedNodes.Add(node);
         RecentlySelectedNode = node;
         node.IsHighlighted = true;

         if (beginEditing)
         {
            BeginEditing();
         }
      }

      /// <summary>
      /// Toggles each node separately, so nodes that were already selected become deselected.
      /// Editing is then reopened over the resulting set.
      /// </summary>
      private void Select(IEnumerable<CourseTreeNode> nodes)
      {
         foreach (var node in nodes)
         {
            if (!SelectedNodes.Remove(node))
            {
               SelectedNodes.Add(node);
               RecentlySelectedNode = node;
            }
         }

         BeginEditing();
      }

      /// <summary>
      /// With an anchor, the range runs from the anchor to the clicked node; isAdditional keeps the
      /// existing selection. Without an anchor, the clicked node simply becomes selected and
      /// becomes the anchor.
      /// </summary>
      private void SelectRange(CourseTreeNode node, bool isAdditional)
      {
         if (RecentlySelectedNode != null)
         {
            SelectRange(RecentlySelectedNode, node, !isAdditional);
         }
         else
         {
            SelectedNodes.Add(node);
            RecentlySelectedNode = node;
            node.IsHighlighted = true;
         }

         BeginEditing();
      }

      /// <summary>
      /// Selects both nodes and their parent chains (as returned by GetParents with true). Of the
      /// shared ancestors, only the first in that order is included. Nodes in different trees share
      /// no ancestor, so nothing changes. The anchor stays at start.
      /// </summary>
      private void SelectRange(CourseTreeNode start, CourseTreeNode end, bool clearCurrentSelection)
      {
         var startParents = start.GetParents(true).ToList();
         var endParents = end.GetParents(true).ToList();
         var common = startParents.Intersect(endParents).ToList();

         if (common.Any())
         {
            var nodes = startParents.Union(endParents).Except(common.Skip(1));

            if (clearCurrentSelection)
            {
               SelectedNodes.Clear();
            }

            foreach (var node in nodes)
            {
               SelectedNodes.Add(node);
            }

            RecentlySelectedNode = start;
            end.IsHighlighted = true;
         }
      }

      /// <summary>
      /// Adds every node of every tree, duplicates included, and opens a multi-edit when more than
      /// one node results.
      /// </summary>
      private void SelectAll()
      {
         foreach (var node in Trees.SelectMany(x => x.Root))
         {
            SelectedNodes.Add(node);
         }

         BeginEditing();
      }

      private void DeselectAll()
      {
         SelectedNodes.Clear();
         EditedPosition = null;
      }

      /// <summary>
      /// Keeps each node's IsSelected flag equal to its membership in SelectedNodes. It also clears
      /// the range anchor when the anchor node leaves the set.
      /// </summary>
      private void SelectedNodesChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         if (e.NewItems != null)
         {
            foreach (CourseTreeNode item in e.NewItems)
            {
               item.IsSelected = true;
            }
         }

         if (e.OldItems != null)
         {
            foreach (CourseTreeNode item in e.OldItems)
            {
               item.IsSelected = false;

               if (RecentlySelectedNode == item)
               {
                  RecentlySelectedNode = null;
               }
            }
         }
      }

      #endregion

      #region Public Properties

      /// <summary>
      /// A hash set, so each node appears at most once. Its Remove result is used by the toggle
      /// methods to decide whether a node should be added.
      /// </summary>
      public ObservableHashSet<CourseTreeNode> SelectedNodes { get; private set; } = new ObservableHashSet<CourseTreeNode>();

      /// <summary>
      /// Anchor for range selection, and the node highlighted when editing ends.
      /// </summary>
      public CourseTreeNode RecentlySelectedNode { get; private set; }

      /// <summary>
      /// One shared instance is given to every node CreateTreeNode builds, so RefreshTriggerStatus
      /// updates all nodes through a single Value.
      /// </summary>
      public BoolData IsNext1Active { get; private set; } = new BoolData();

      public BoolData IsNext2Active { get; private set; } = new BoolData();

      public TranslatedString Next1Trigger
      {
         get { return _next1Trigger; }
         private set { _next1Trigger = value; OnPropertyChanged(() => Next1Trigger); }
      }
      private TranslatedString _next1Trigger;

      public TranslatedString Next2Trigger
      {
         get { return _next2Trigger; }
         private set { _next2Trigger = value; OnPropertyChanged(() => Next2Trigger); }
      }
      private TranslatedString _next2Trigger;

      /// <summary>
      /// Keyed by the entry value, which RefreshTriggerStatus treats as a digital input bit mask.
      /// </summary>
      public Dictionary<int, ComboBoxEntry> SelectableTriggers { get; private set; } = new Dictionary<int, ComboBoxEntry>();

      public ObservableCollection<CourseTree> Trees { get; private set; } = new ObservableCollection<CourseTree>();

      /// <summary>
      /// Placeholder node at the next free index. It belongs to no tree, and its index is kept out
      /// of _data.
      /// </summary>
      public CourseTreeNode NewPosition
      {
         get { return _newPosition; }
         private set { _newPosition = value; OnPropertyChanged(() => NewPosition); }
      }
      private CourseTreeNode _newPosition;

      /// <summary>
      /// The setter runs the async SetEditedPosition. When the selection semaphore is free,
      /// WaitAsync completes synchronously and the field is updated before the setter returns.
      /// Under contention the assignment happens later.
      /// </summary>
      public CourseTreeNode EditedPosition
      {
         get { return _editedPosition; }
         set { SetEditedPosition(value); }
      }
      private CourseTreeNode _editedPosition;

      /// <summary>
      /// Turns teach-in off and moves the ModelPropertyChanged subscription from the old node to
      /// the new one. It syncs the slider only for single-node edits, and restores the overview
      /// help when editing ends. The change notification is raised after the semaphore is released.
      /// </summary>
      private async void SetEditedPosition(CourseTreeNode position)
      {
         await _selectionSemaphore.WaitAsync();

         try
         {
            TeachPosition = false;

            if (EditedPosition != null)
            {
               EditedPosition.IsEditing = false;
               EditedPosition.ModelPropertyChanged -= OnPositionDataChanged;
            }

            _editedPosition = position;

            if (EditedPosition != null)
            {
               EditedPosition.ModelPropertyChanged += OnPositionDataChanged;

               if (!(EditedPosition is MultiEditTreeNode))
               {
                  RefreshDesiredPosition();
               }
            }
            else
            {
               HelpResource = "PositioningCourseProgramHelp";
            }
         }
         finally
         {
            _selectionSemaphore.Release();
         }

         OnPropertyChanged(() => EditedPosition);
      }

      /// <summary>
      /// No selection leaves the current edit state unchanged. Several selected nodes are wrapped
      /// in one MultiEditTreeNode; one node is edited directly. The lines below read EditedPosition
      /// right after assigning it, which relies on the setter completing synchronously.
      /// </summary>
      private void BeginEditing(bool changeFocus = false)
      {
         if (SelectedNodes.Count == 0)
         {
            return;
         }
         else if (SelectedNodes.Count > 1)
         {
            EditedPosition = new MultiEditTreeNode(SelectedNodes);
         }
         else
         {
            EditedPosition = SelectedNodes.First();
         }

         EditedPosition.IsEditing = true;
         HasEditFocus = changeFocus;
         HelpResource = "PositioningCoursePositionHelp";
      }

      /// <summary>
      /// Hands the highlight back to the anchor, or to the edited node when there is no anchor, and
      /// then closes editing.
      /// </summary>
      private void EndEditing()
      {
         if (EditedPosition != null)
         {
            if (RecentlySelectedNode != null)
            {
               RecentlySelectedNode.IsHighlighted = true;
            }
            else
            {
               EditedPosition.IsHighlighted = true;
            }

            EditedPosition = null;
         }
      }

      public bool HasEditFocus
      {
         get { return _hasEditFocus; }
         set { _hasEditFocus = value; OnPropertyChanged(() => HasEditFocus); }
      }
      private bool _hasEditFocus;

      /// <summary>
      /// Slider limits, recalculated by RefreshPositionLimits from the edited node's mode and the
      /// end switch values.
      /// </summary>
      public double MaximumPosition
      {
         get { return _maximumPosition; }
         set { _maximumPosition = value; OnPropertyChanged(() => MaximumPosition); }
      }
      private double _maximumPosition;

      public double MinimumPosition
      {
         get { return _minimumPosition; }
         set { _minimumPosition = value; OnPropertyChanged(() => MinimumPosition); }
      }
      private double _minimumPosition;

      public ThrottledProperty<double> DesiredPosition { get; private set; } = new ThrottledProperty<double>(100);

      public bool TeachPosition
      {
         get { return _teachPosition; }
         // The comparison reads the old value before the assignment inside the parentheses runs,
         // so the change is raised only when the value actually changes.
         set { if (_teachPosition != (_teachPosition = value)) OnPropertyChanged(() => TeachPosition); }
      }
      private bool _teachPosition;

      /// <summary>
      /// For a multi-edit, every wrapped node's model is written in parallel. Saving the
      /// placeholder clears NewPosition, and the next RefreshTrees creates a new one. When offline
      /// with IsGodModeActive, nothing is sent and a completed task is returned.
      /// </summary>
      private Task SetPositionData(CourseTreeNode node)
      {
         var multiEdit = node as MultiEditTreeNode;

         if (multiEdit != null)
         {
            return Task.WhenAll(multiEdit.Nodes.Select(x => _service.SetPositionData(x.Model)));
         }

         if (node == NewPosition)
         {
            NewPosition = null;
         }

         if (!_service.IsConnected && Options.IsGodModeActive)
         {
            return Task.FromResult(0);
         }

         return _service.SetPositionData(node.Model);
      }

      /// <summary>
      /// Runs when a node's PositionIndex is edited away from its model index. For example, if node
      /// 3 under parent 1 is renamed to 7, then 7 takes 3's place and its successors. If no other
      /// node uses 3, home and start move to 7 and record 3 is deleted. Parent 1 is then saved and
      /// the trees rebuilt.
      /// </summary>
      private Task SetPositionIndex(CourseTreeNode node)
      {
         if (node.PositionIndex == node.Model?.Index)
         {
            return Task.FromResult(0);
         }

         return Execute(async () =>
         {
            var parent = node.Parent;
            var newNode = await CreateTreeNode(node.PositionIndex);

            Select(newNode, false);
            // Inserting the new node above the old one and then detaching the old one hands the
            // old node's successors to the new node.
            AttachNodeAsParent(newNode, node);
            DetachNode(node);

            // A non-duplicate node owns its record, so it is saved. A duplicate that now has
            // successors stops being marked as a duplicate.
            if (newNode.IsDuplicate == false)
            {
               await SetPositionData(newNode);
            }
            else if (newNode.Next1 != null)
            {
               newNode.IsDuplicate = false;
            }

            if (IsUnique(node))
            {
               if (Model.HomePosition.Value == node.Model.Index)
               {
                  Model.HomePosition.Value = newNode.PositionIndex;
               }

               if (Model.StartPosition.Value == node.Model.Index)
               {
                  Model.StartPosition.Value = newNode.PositionIndex;
               }

               await _service.DeletePosition(node.Model.Index);
            }

            if (parent != null)
            {
               await SetPositionData(parent);
            }

            await RefreshTrees();
         });
      }

      public item.FenriVo.Models.Positioning.CourseProgram Model => (item.FenriVo.Models.Positioning.CourseProgram)base.Model;
      public PositionData CopiedPositionData { get; set; }

      /// <summary>
      /// Stores a clone, so later edits to the source node do not change what gets pasted.
      /// </summary>
      private void CopyPosition(CourseTreeNode position)
      {
         if (position != null)
         {
            CopiedPositionData = position.Model.Clone();
         }
      }

      /// <summary>
      /// Copies only the motion and trigger fields. The target keeps its own index, successor
      /// indexes and signal modes, so pasting never changes the tree structure.
      /// </summary>
      private async Task PastePosition(CourseTreeNode position)
      {
         if (position != null && CopiedPositionData != null)
         {
            var data = position.Model;
            data.Position = CopiedPositionData.Position;
            data.Mode = CopiedPositionData.Mode;
            data.StartDelay = CopiedPositionData.StartDelay;
            data.Acceleration = CopiedPositionData.Acceleration;
            data.Deceleration = CopiedPositionData.Deceleration;
            data.DrivingSpeed = CopiedPositionData.DrivingSpeed;
            data.FinalVelocity = CopiedPositionData.FinalVelocity;
            data.PositionTime = CopiedPositionData.PositionTime;
            data.TorqueControl = CopiedPositionData.TorqueControl;
            data.TriggersDigitalOut = CopiedPositionData.TriggersDigitalOut;
            data.HasLimitedTorque = CopiedPositionData.HasLimitedTorque;
            data.MaximumTorque = CopiedPositionData.MaximumTorque;
            data.ToleranceTime = CopiedPositionData.ToleranceTime;
            data.RouteTrigger = CopiedPositionData.RouteTrigger;

            await SetPositionData(position);
         }
      }

      /// <summary>
      /// Resets every record in parallel and rebuilds. An open edit is reopened so the editor and
      /// slider show the reset values.
      /// </summary>
      private Task ResetPosition(IEnumerable<CourseTreeNode> nodes)
      {
         return Execute(async () =>
         {
            await Task.WhenAll(nodes.Select(x => _service.ResetPosition(x.PositionIndex)));
            await RefreshTrees();

            if (EditedPosition != null)
            {
               BeginEditing();
            }
         });
      }

      /// <summary>
      /// Deleting every node requires confirmation. minIndex is the lowest index that remains, or
      /// the overall lowest when everything is deleted, and it replaces a deleted home or start
      /// position. For example, with nodes 0, 2 and 5, deleting home node 0 offers 2 as the new
      /// home. Cancelling either prompt aborts the whole delete.
      /// </summary>
      private Task DeletePosition(IEnumerable<CourseTreeNode> nodes)
      {
         var isLast = nodes.Count() == Trees.SelectMany(x => x.Root).Count();

         if (isLast && Message.Show("Confirm_DeleteLastRootNode", "Title_Information", MessageButton.YesNo) != MessageResult.Accept)
         {
            return Task.FromResult(0);
         }

         var minIndex = isLast
            ? Trees.SelectMany(x => x.Root).Select(x => x.PositionIndex).Min()
            : Trees.SelectMany(x => x.Root).Except(nodes).Select(x => x.PositionIndex).Min();

         if (nodes.Any(x => ResetSpecialPosition(x, minIndex)))
         {
            return Task.FromResult(0);
         }

         return Execute(async () =>
         {
            // Parents are collected before any detaching changes the links. Those parents that
            // survive are saved afterwards, so their successor indexes no longer point at deleted
            // nodes.
            var parents = nodes.Where(x => x.Parent != null).Select(x => x.Parent).Distinct().ToList();

            await Task.WhenAll(nodes.OrderByDescending(x => x.PositionIndex).Select(DeleteInternal));
            await Task.WhenAll(parents.Except(nodes).Select(SetPositionData));
            await RefreshTrees();
         });
      }

      /// <summary>
      /// When only one node is left in all trees (Take stops counting at two), its record is
      /// deleted and then reset, so the tree itself remains. Otherwise the node is spliced out and
      /// released. A duplicate has no record of its own. A record still used by another node is
      /// saved instead of deleted.
      /// </summary>
      private Task DeleteInternal(CourseTreeNode node)
      {
         if (Trees.SelectMany(x => x.Root).Take(2).Count() == 1)
         {
            return _service.DeletePosition(node.PositionIndex)
               .ContinueWith(x => _service.ResetPosition(node.PositionIndex)).Unwrap();
         }

         DetachNode(node);
         SelectedNodes.Remove(node);
         node.PropertyChanged -= OnPositionPropertyChanged;

         if (node.IsDuplicate)
         {
            return Task.FromResult(0);
         }

         if (!IsUnique(node))
         {
            return _service.SetPositionData(node.Model);
         }

         return _service.DeletePosition(node.Model.Index);
      }

      /// <summary>
      /// Returns true to abort the delete. A node already at the replacement index needs nothing.
      /// Only non-duplicate nodes are asked about, with a separate confirmation for home and for
      /// start.
      /// </summary>
      private bool ResetSpecialPosition(CourseTreeNode node, int newIndex)
      {
         if (node.PositionIndex == newIndex)
            return false;

         if (!node.IsDuplicate && node.IsHomePosition)
         {
            if (Message.Show("Confirm_ResetHomePosition", "Title_Information", MessageButton.OKCancel) == MessageResult.Accept)
            {
               Model.HomePosition.Value = newIndex;
            }
            else
            {
               return true;
            }
         }

         if (!node.IsDuplicate && node.IsStartPosition)
         {
            if (Message.Show("Confirm_ResetStartPosition", "Title_Information", MessageButton.OKCancel) == MessageResult.Accept)
            {
               Model.StartPosition.Value = newIndex;
            }
            else
            {
               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// Makes sure a first successor exists, creating one at a free index if needed. The second
      /// successor is dropped by clearing the model's IndexNext2, and the rebuild after saving
      /// removes that node.
      /// </summary>
      private Task SetTransitionTypeToStatic(CourseTreeNode node)
      {
         return Execute(async () =>
         {
            if (node.Next1 == null)
            {
               node.Next1 = await CreateTreeNode();
            }

            if (node.Next2 != null)
            {
               node.Model.IndexNext2 = null;
            }

            await SetPositionData(node);
            await RefreshTrees();
         });
      }

      /// <summary>
      /// Creates any missing successors. The first CreateTreeNode reserves its index in _data, so
      /// the second takes the next one. For example, with 0 to 3 loaded, Next1 becomes 4 and Next2
      /// becomes 5.
      /// </summary>
      private Task SetTransitionTypeToDynamic(CourseTreeNode node)
      {
         return Execute(async () =>
         {
            if (node.Next1 == null)
            {
               node.Next1 = await CreateTreeNode();
            }

            if (node.Next2 == null)
            {
               node.Next2 = await CreateTreeNode();
            }

            await SetPositionData(node);
            await RefreshTrees();
         });
      }

      /// <summary>
      /// Clears both successor indexes on the model only; the rebuild after saving detaches the
      /// child nodes.
      /// </summary>
      private Task SetTransitionTypeToNone(CourseTreeNode node)
      {
         return Execute(async () =>
         {
            if (node.Next1 != null)
            {
               node.Model.IndexNext1 = null;
            }

            if (node.Next2 != null)
            {
               node.Model.IndexNext2 = null;
            }

            await SetPositionData(node);
            await RefreshTrees();
         });
      }

      /// <summary>
      /// Moves up one step, from no successor to one and from one to two; a node that already has
      /// two is left unchanged.
      /// </summary>
      private async Task AddTransition(CourseTreeNode position)
      {
         if (position.Next1 == null)
         {
            await SetTransitionTypeToStatic(position);
         }
         else if (position.Next2 == null)
         {
            await SetTransitionTypeToDynamic(position);
         }
      }

      /// <summary>
      /// Moves down one step, from two successors to one and from one to none.
      /// </summary>
      private async Task RemoveTransition(CourseTreeNode position)
      {
         if (position.Next2 != null)
         {
            await SetTransitionTypeToStatic(position);
         }
         else if (position.Next1 != null)
         {
            await SetTransitionTypeToNone(position);
         }
      }

      #endregion

      #region Editing

      /// <summary>
      /// Requires a single edited node with a model; SetEditedPosition skips it for multi-edits.
      /// </summary>
      private void RefreshDesiredPosition()
      {
         DesiredPosition.Refresh(EditedPosition.Model.Position);
      }

      /// <summary>
      /// Teach-in copies the live axis position into the edited record while teach is on and the
      /// node is in edit mode.
      /// </summary>
      private void ApplyCurrentPosition()
      {
         if (TeachPosition && (EditedPosition?.IsEditing ?? false))
         {
            EditedPosition.Model.Position = Model.CurrentPosition.Value;
         }
      }

      #endregion

      #region Triggers

      /// <summary>
      /// A null node, as from StartProgramCommand, keeps the current approach position. This method
      /// and ApproachPosition differ only in the value written to flag 6 of ConfigWord224.
      /// </summary>
      private void StartProgramWithPosition(CourseTreeNode node)
      {
         if (node != null)
         {
            Model.ApproachPosition.Value = node.PositionIndex;
         }

         Model.OperationMode.Value = 16; //hard-coded target value
         Model.ConfigWord224.Values[6] = true;

         StartProgram();
      }

      private void ApproachPosition(CourseTreeNode node)
      {
         if (node != null)
         {
            Model.ApproachPosition.Value = node.PositionIndex;
         }

         Model.OperationMode.Value = 16; //hard-coded target value
         Model.ConfigWord224.Values[6] = false;

         StartProgram();
      }

      /// <summary>
      /// The start and home setters below change only the model value and then write the node's
      /// record.
      /// </summary>
      private void SetAsStartPosition(CourseTreeNode node)
      {
         Model.StartPosition.Value = node.PositionIndex;
         SetPositionData(node);
      }

      private void SetAsHomePosition(CourseTreeNode node)
      {
         Model.HomePosition.Value = node.PositionIndex;
         SetPositionData(node);
      }

      private void SetPositionMode(CourseTreeNode node, PositionMode mode)
      {
         node.Model.Mode = mode;
         SetPositionData(node);
      }

      private void SetSignalModeStart(CourseTreeNode node, SignalMode mode)
      {
         node.Model.SignalModeStart = mode;
         SetPositionData(node);
      }

      private void SetSignalModeNext(CourseTreeNode node, SignalMode mode)
      {
         node.Model.SignalModeNext = mode;
         SetPositionData(node);
      }

      private void SetSignalModeStop(CourseTreeNode node, SignalMode mode)
      {
         node.Model.SignalModeStop = mode;
         SetPositionData(node);
      }

      /// <summary>
      /// Acts as a start/stop toggle: it stops when the axis is moving, and otherwise moves to the
      /// given waypoint.
      /// </summary>
      private void ToggleProgram(int positionIndex)
      {
         if (Model.IsMoving.Value)
         {
            _service.SendMovementCommand(MovementMode.NormalStop, 0, 0, 0, true);
         }
         else
         {
            _service.SendMovementCommand(MovementMode.MoveToWaypoint, positionIndex, 0, 0);
         }
      }

      /// <summary>
      /// Moves to whatever index Model.ApproachPosition currently holds.
      /// </summary>
      private void StartProgram()
      {
         _service.SendMovementCommand(MovementMode.MoveToWaypoint, Model.ApproachPosition.Value, 0, 0);
      }

      private void EndProgram()
      {
         _service.SendMovementCommand(MovementMode.NormalStop, 0, 0, 0, true);
      }

      #endregion

      #region Zoom

      public double ZoomLevel
      {
         get { return _zoomLevel; }
         set { SetZoomLevel(value); }
      }

      public double ZoomMinimum => 0.2;

      public double ZoomMaximum => 2;

      /// <summary>
      /// Clamps the value to the range 0.2 to 2 and raises the change only when the value actually
      /// changes.
      /// </summary>
      private void SetZoomLevel(double value)
      {
         if (value < ZoomMinimum) value = ZoomMinimum;
         if (value > ZoomMaximum) value = ZoomMaximum;

         if (value != _zoomLevel)
         {
            _zoomLevel = value;
            OnPropertyChanged(() => ZoomLevel);
         }
      }

      /// <summary>
      /// Rounds down to a tenth, then adds one tenth. For example, 0.95 becomes 1.0 and 1.0 becomes
      /// 1.1.
      /// </summary>
      private void IncreaseZoomLevel()
      {
         SetZoomLevel((Math.Floor(_zoomLevel * 10d) + 1d) / 10d);
      }

      /// <summary>
      /// Rounds up to a tenth, then subtracts one tenth. For example, 0.95 becomes 0.9; results
      /// below 0.2 are clamped.
      /// </summary>
      private void DecreaseZoomLevel()
      {
         SetZoomLevel((Math.Ceiling(_zoomLevel * 10d) - 1d) / 10d);
      }

      #endregion

      #region Drag Drop

      /// <summary>
      /// Controllers reported as series "BL" use the BL waypoint list, and all others use the
      /// C-series list. Nodes created later receive labels from whichever list was chosen.
      /// </summary>
      private void RefreshSelectableTriggers()
      {
         if (Model.ProductData.Controller?.Series == "BL")
         {
            SelectableTriggers = DigitalInput.DropDownWayPointsBLSeries.ToDictionary(x => x.Value, x => x);
         }
         else
         {
            SelectableTriggers = DigitalInput.DropDownWayPointsCSeries.ToDictionary(x => x.Value, x => x);
         }

         OnPropertyChanged(() => SelectableTriggers);
      }

      /// <summary>
      /// A trigger counts as active only when it is configured (greater than 0) and every bit of
      /// its mask is set in the inputs. For example, Next1 = 6 is active with inputs 0b0110 or
      /// 0b1110, but not with 0b0100.
      /// </summary>
      private void RefreshTriggerStatus()
      {
         IsNext1Active.Value = Model.Next1.Value > 0 && (Model.DigitalInputs.Value & (uint)Model.Next1.Value) == (uint)Model.Next1.Value;
         IsNext2Active.Value = Model.Next2.Value > 0 && (Model.DigitalInputs.Value & (uint)Model.Next2.Value) == (uint)Model.Next2.Value;
      }

      /// <summary>
      /// Returns null for 0, negative values or unknown values, so nodes show no label.
      /// </summary>
      private TranslatedString GetTriggerLabel(int value)
      {
         ComboBoxEntry entry;

         if (value > 0 && SelectableTriggers.TryGetValue(value, out entry))
         {
            return entry.Name;
         }
         else
         {
            return null;
         }
      }

      /// <summary>
      /// Splices the source out of its chain and makes it the single-node root of a new tree. The
      /// old parent is saved with its new links, then the source is saved and the trees rebuilt.
      /// </summary>
      private Task RemoveNode(CourseTreeNode source)
      {
         Select(source, false);

         return Execute(async () =>
         {
            var parent = source.Parent;

            DetachNode(source);
            AttachTree(source);

            if (parent != null)
            {
               await SetPositionData(parent);
            }

            await SetPositionData(source);
            await RefreshTrees();
         });
      }

      /// <summary>
      /// Inserts the source above the target, with the target as its first successor. The source's
      /// old parent, the target's old parent and the source itself are saved, because all three
      /// changed their links.
      /// </summary>
      private Task PrependNode(CourseTreeNode source, CourseTreeNode target)
      {
         Select(source, false);

         return Execute(async () =>
         {
            var parent = source.Parent;
            var targetParent = target.Parent;

            DetachNode(source);
            AttachNodeAsParent(source, target);

            if (parent != null)
            {
               await SetPositionData(parent);
            }

            if (targetParent != null)
            {
               await SetPositionData(targetParent);
            }

            await SetPositionData(source);
            await RefreshTrees();
         });
      }

      /// <summary>
      /// Splices the source out and hangs it under the target's free first successor slot, then
      /// saves every node whose links changed.
      /// </summary>
      private Task AppendNode(CourseTreeNode source, CourseTreeNode target)
      {
         Select(source, false);

         return Execute(async () =>
         {
            var parent = source.Parent;

            DetachNode(source);
            target.Next1 = source;

            if (parent != null)
            {
               await SetPositionData(parent);
            }

            await SetPositionData(target);
            await SetPositionData(source);
            await RefreshTrees();
         });
      }

      /// <summary>
      /// Same as AppendNode, but the source goes into the target's second successor slot, which the
      /// command guard requires to be empty.
      /// </summary>
      private Task CreateTransition(CourseTreeNode source, CourseTreeNode target)
      {
         Select(source, false);

         return Execute(async () =>
         {
            var parent = source.Parent;

            DetachNode(source);
            target.Next2 = source;

            if (parent != null)
            {
               await SetPositionData(parent);
            }

            await SetPositionData(target);
            await SetPositionData(source);
            await RefreshTrees();
         });
      }

      /// <summary>
      /// Removes a node from its chain and reconnects its successors. A root's tree is removed and
      /// each of its successors becomes a tree of its own. For example, if P has Next1 = N and
      /// Next2 = Q, and N has Next1 = A, then P ends up with Next1 = A and Next2 = Q.
      /// </summary>
      private void DetachNode(CourseTreeNode node)
      {
         var parent = node.Parent;
         var node1 = node.Next1;
         var node2 = node.Next2;

         // A duplicate node has no successors of its own, so its links are left as they are.
         if (!node.IsDuplicate)
         {
            node.Next1 = null;
            node.Next2 = null;
         }

         if (parent == null) //node is root, move node1 || node2 to new tree
         {
            DetachTree(node);

            if (node1 != null)
            {
               AttachTree(node1);
            }

            if (node2 != null)
            {
               AttachTree(node2);
            }
         }
         else if (parent.Next1 == node) //node is child 1
         {
            // Without a successor to move up, the parent's second successor moves into the first
            // slot, keeping Next1 filled before Next2.
            if (node1 == null)
            {
               var next = parent.Next2;
               parent.Next2 = null;
               parent.Next1 = next;
            }
            else
            {
               parent.Next1 = node1;

               // The node's second successor is moved up only into an empty Next2 slot of the
               // parent.
               if (parent.Next2 == null)
               {
                  parent.Next2 = node2;
               }
            }
         }
         else if (parent.Next2 == node) //node is child 2
         {
            parent.Next2 = node1;
         }

         // Closes any open edit, since the edited node's surroundings have changed.
         EditedPosition = null;
      }

      /// <summary>
      /// Puts the node in the child's place, either as tree root or in the matching successor slot
      /// of the child's parent. The child becomes the node's first successor, and the node's second
      /// successor is cleared.
      /// </summary>
      private void AttachNodeAsParent(CourseTreeNode node, CourseTreeNode child)
      {
         var parent = child.Parent;

         if (parent == null)
         {
            DetachTree(child);
            AttachTree(node);
         }
         else if (parent.Next1 == child)
         {
            parent.Next1 = node;
         }
         else if (parent.Next2 == child)
         {
            parent.Next2 = node;
         }

         node.Next1 = child;
         node.Next2 = null;
      }

      /// <summary>
      /// Returns the removed tree, or null when no tree has this root.
      /// </summary>
      private CourseTree DetachTree(CourseTreeNode root)
      {
         var tree = Trees.FirstOrDefault(x => x.Root == root);

         if (tree != null)
         {
            Trees.Remove(tree);
         }

         return tree;
      }

      /// <summary>
      /// Throws on null and when the node is already the root of a tree, so no node can be
      /// registered as a root twice.
      /// </summary>
      private CourseTree AttachTree(CourseTreeNode root)
      {
         if (root == null)
            throw new ArgumentNullException(nameof(root));

         var tree = Trees.FirstOrDefault(x => x.Root == root);

         if (tree != null)
            throw new InvalidOperationException();

         tree = new CourseTree(root);
         Trees.Add(tree);

         return tree;
      }

      #endregion

      #region Trigger Event Handler

      private void DigitalInputsPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         if (e.PropertyName == "Value")
         {
            RefreshTriggerStatus();
         }
      }

      /// <summary>
      /// Pushes the new label to every node in every tree and recalculates whether the trigger is
      /// active. Next2PropertyChanged below does the same for the second trigger.
      /// </summary>
      private void Next1PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         if (e.PropertyEquals(() => Model.Next1.Value))
         {
            var label = GetTriggerLabel(Model.Next1.Value);
            foreach (var node in Trees.SelectMany(x => x.Root))
            {
               node.Next1Trigger = label;
            }

            RefreshTriggerStatus();
         }
      }

      private void Next2PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         if (e.PropertyEquals(() => Model.Next2.Value))
         {
            var label = GetTriggerLabel(Model.Next2.Value);
            foreach (var node in Trees.SelectMany(x => x.Root))
            {
               node.Next2Trigger = label;
            }

            RefreshTriggerStatus();
         }
      }

      /// <summary>
      /// A change of controller can switch between the BL and C-series trigger lists.
      /// </summary>
      private void ProductDataChanged(object sender, PropertyChangedEventArgs e)
      {
         if (e.PropertyEquals(() => Model.ProductData.Controller))
         {
            RefreshSelectableTriggers();
         }
      }

      #endregion

      #region Command Handler

      /// <summary>
      /// Subscribed on every tree node, so renumbering any node, not only the edited one, starts
      /// SetPositionIndex. The returned task is not awaited.
      /// </summary>
      private void OnPositionPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         if (e.PropertyEquals(() => EditedPosition.PositionIndex))
         {
            SetPositionIndex(sender as CourseTreeNode);
         }
      }

      /// <summary>
      /// A multi-edit saves all wrapped nodes and stops there. A single node is saved on every
      /// change except during teach-in; turning teach-in off in OnPropertyChanged saves it then.
      /// Leaving absolute mode turns teach-in off.
      /// </summary>
      private void OnPositionDataChanged(object sender, PropertyChangedEventArgs e)
      {
         var multiEdit = EditedPosition as MultiEditTreeNode;

         if (multiEdit != null)
         {
            SetPositionData(multiEdit);
            return;
         }

         if (!TeachPosition)
         {
            SetPositionData(EditedPosition);
         }

         if (e.PropertyEquals(() => EditedPosition.Model.Position))
         {
            RefreshDesiredPosition();
         }

         if (e.PropertyEquals(() => EditedPosition.Model.Mode))
         {
            RefreshPositionLimits();

            if (EditedPosition.Model.Mode != PositionMode.Absolute)
            {
               TeachPosition = false;
            }
         }
      }

      /// <summary>
      /// The throttled desired position is written back only while a single node is edited (a
      /// multi-edit node has no model), so slider moves between edits are lost.
      /// </summary>
      private void DesiredPositionChanged(object sender, PropertyChangedEventArgs e)
      {
         if (e.PropertyEquals(() => DesiredPosition.Value))
         {
            if ((EditedPosition?.IsEditing ?? false) && EditedPosition.Model != null)
            {
               EditedPosition.Model.Position = DesiredPosition.Value;
            }
         }
      }

      /// <summary>
      /// Forwards live position updates to teach-in, which takes effect only while teach is on.
      /// </summary>
      private void CurrentPositionChanged(object sender, PropertyChangedEventArgs e)
      {
         if (e.PropertyEquals(() => Model.CurrentPosition.Value))
         {
            ApplyCurrentPosition();
         }
      }

      private void EndSwitchPositionChanged(object sender, PropertyChangedEventArgs e)
      {
         if (e.PropertyEquals(() => Model.MinimumPosition.Value))
         {
            RefreshPositionLimits();
         }
      }

      /// <summary>
      /// Reaching 100 completes the current wait. A drop below 100 after completion replaces the
      /// source, so the next activation waits for a full cache again. For example, 100 followed by
      /// 40 leaves InitializeTrees waiting until 100 is reported again.
      /// </summary>
      private void PositionCachePercentageChanged(object sender, PropertyChangedEventArgs e)
      {
         if (e.PropertyEquals(() => Model.PositionCachePercentage.Value))
         {
            if (Model.PositionCachePercentage.Value == 100)
            {
               _cacheCompletion.TrySetResult(true);
            }
            else if (_cacheCompletion?.Task.IsCompleted == true)
            {
               _cacheCompletion = new TaskCompletionSource<bool>();
            }
         }
      }

      /// <summary>
      /// Activating the page builds the trees, and deactivating clears them. Toggling teach-in
      /// applies the live position and saves a single edited node. A new EditedPosition
      /// recalculates the limits for its mode. The base notification runs last.
      /// </summary>
      protected override async void OnPropertyChanged(PropertyName property)
      {
         if (property.Equals(() => IsActive))
         {
            if (IsActive)
            {
               InitializeTrees();
            }
            else
            {
               ClearTrees();
            }
         }
         else if (property.Equals(() => TeachPosition))
         {
            ApplyCurrentPosition();

            if (EditedPosition?.IsEditing ?? false)
            {
               if (EditedPosition?.Model != null)
                  await SetPositionData(EditedPosition);
            }
         }
         else if (property.Equals(() => EditedPosition))
         {
            RefreshPositionLimits();
         }

         base.OnPropertyChanged(property);
      }

      protected override void OnOptionChanged(PropertyName property)
      {
         base.OnOptionChanged(property);

         // Switching IsGodModeActive on completes the cache wait with false, so the trees can
         // build without a full device cache.
         if (property.Equals(() => Options.IsGodModeActive) && Options.IsGodModeActive)
         {
            _cacheCompletion.TrySetResult(false);
         }
      }
      #endregion
   }
}
