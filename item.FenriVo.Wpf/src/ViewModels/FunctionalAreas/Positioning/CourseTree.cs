/*
 * Models a course of positions as a tree of node view models, where each node wraps one
 * PositionData and links to up to two successor nodes, Next1 and Next2. Setting a successor also
 * sets that child's Parent and writes the child's PositionIndex into the model's IndexNext1 or
 * IndexNext2. Nodes read shared start, home, active-waypoint and moving data objects to set their
 * icon flags; these objects must be assigned before SetNewData subscribes to them.
 * MultiEditTreeNode lets several nodes be edited as one, and each node can enumerate its subtree
 * in post-order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using item.FenriVo.Models.DataObjects;
using item.FenriVo.Models.Positioning;
using item.FenriVo.Translation;
using item.FenriVo.Wpf.Controls;
using LanriRen.AFW.Shared;
using LanriRen.AFW.Wpf;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.Positioning
{
	/// <summary>
	/// Holds only the root reference; all traversal and linking lives on the nodes themselves.
	/// </summary>
	public class CourseTree
	{
		public CourseTreeNode Root { get; set; }
		public CourseTree(CourseTreeNode root)
		{
			Root = root;
		}
	}

	/// <summary>
	/// Shows a group of nodes as one node: reads give the group's common value and writes go to
	/// every grouped node's model.
	/// </summary>
	public class MultiEditTreeNode : CourseTreeNode
	{
		readonly IReadOnlyList<CourseTreeNode> _nodes;
		public IEnumerable<CourseTreeNode> Nodes
		{
			get
			{
				return _nodes;
			}
		}

		public double? DrivingSpeed
		{
			get
			{
				return GetValue(x => x.DrivingSpeed);
			}
			set
			{
				// A null from a cleared field is ignored instead of overwriting the grouped nodes.
				if (value.HasValue)
				{
					// Every grouped model is written first and the change is raised once
					// afterwards, so listeners see the final state of the group.
					SetValue(x => x.DrivingSpeed = value.Value);
					OnModelPropertyChanged(x => x.DrivingSpeed);
				}
			}
		}

		public double? Acceleration
		{
			get
			{
				return GetValue(x => x.Acceleration);
			}
			set
			{
				if (value.HasValue)
				{
					SetValue(x => x.Acceleration = value.Value);
					OnModelPropertyChanged(x => x.Acceleration);
				}
			}
		}

		public double? Deceleration
		{
			get
			{
				return GetValue(x => x.Deceleration);
			}
			set
			{
				if (value.HasValue)
				{
					SetValue(x => x.Deceleration = value.Value);
					OnModelPropertyChanged(x => x.Deceleration);
				}
			}
		}

		public MultiEditTreeNode(IEnumerable<CourseTreeNode> nodes)
			: base(0)
		{
			// The sequence is copied once, so later changes to the caller's collection do not
			// change the group.
			_nodes = nodes.ToList().AsReadOnly();
		}

		void SetValue(Action<PositionData> setValue)
		{
			foreach (var node in Nodes)
			{
				setValue(node.Model);
			}
		}

		double? GetValue(Func<PositionData, double> getValue)
		{
			// Returns a value only when every grouped node agrees; mixed values, or an empty
			// group, give null so the editor shows a blank.
			var values = Nodes.Select(x => getValue(x.Model)).Distinct().ToList();
			// With speeds 100 and 100 the distinct list is [100] and 100 is returned; with 100 and
			// 80 it has two entries and the result is null.
			if (values.Count == 1)
			{
				return values.First();
			}
			return null;
		}

		void OnModelPropertyChanged<T>(Expression<Func<PositionData, T>> property)
		{
			// For x => x.DrivingSpeed this gives "DrivingSpeed", so ModelPropertyChanged carries
			// the PositionData member name, not the group's property name.
			var name = LinqAnalyzer.ResolveMember(property).Name;
			if (!string.IsNullOrWhiteSpace(name))
			{
				base.OnModelPropertyChanged(new PropertyName(name));
			}
		}

		protected override void OnPropertyChanged(PropertyName property)
		{
			base.OnPropertyChanged(property);
			// The base notification runs first, then the editing state is pushed to every grouped
			// node.
			if (property.Equals(() => IsEditing))
			{
				foreach (var node in Nodes)
				{
					node.IsEditing = IsEditing;
				}
			}
			else if (property.Equals(() => IsHighlighted))
			{
				// Only the last grouped node mirrors the highlight, so a group shows a single
				// highlighted entry.
				Nodes.Last().IsHighlighted = IsHighlighted;
			}
		}
	}

	/// <summary>
	/// Also enumerable, yielding its own subtree in post-order through the nested Enumerator.
	/// </summary>
	public class CourseTreeNode : ViewModel<PositionData>, IEnumerable<CourseTreeNode>
	{
		public enum TransitionTypes
		{
			None,
			Static,
			Dynamic
		}

		bool _isSelected;
		bool _isEditing;
		bool _isDuplicate;
		int _positionIndex;
		TranslatedString _next1Trigger;
		TranslatedString _next2Trigger;
		CourseTreeNode _next1;
		CourseTreeNode _next2;
		bool _isStartPosition;
		bool _isHomePosition;
		bool _isHighlighted;
		bool _isActiveWaypoint;

		/// <summary>
		/// Raised with the model as sender and the name of the model property that changed.
		/// </summary>
		public event PropertyChangedEventHandler ModelPropertyChanged;

		public bool IsSelected
		{
			get{ return _isSelected; }
			internal set
			{
				_isSelected = value;
				OnPropertyChanged (() => IsSelected);
			}
		}

		public bool IsEditing
		{
			get{ return _isEditing; }
			internal set
			{
				_isEditing = value;
				OnPropertyChanged (() => IsEditing);
			}
		}

		public bool IsDuplicate
		{
			get{ return _isDuplicate; }
			internal set
			{
				_isDuplicate = value;
				OnPropertyChanged (() => IsDuplicate);
			}
		}

		/// <summary>
		/// Next2 decides first, so a node with both links is Dynamic; only Next1 gives Static and
		/// no links give None.
		/// </summary>
		public TransitionTypes TransitionType
		{
			get
			{
				if (Next2 != null)
				{
					return TransitionTypes.Dynamic;
				}
				if (Next1 != null)
				{
					return TransitionTypes.Static;
				}
				return TransitionTypes.None;
			}
		}

		/// <summary>
		/// Changing the index also recomputes the start and home flags through OnPropertyChanged.
		/// </summary>
		public int PositionIndex
		{
			get{ return _positionIndex; }
			set
			{
				_positionIndex = value;
				OnPropertyChanged (() => PositionIndex);
			}
		}

		public TranslatedString Next1Trigger
		{
			get{ return _next1Trigger; }
			set
			{
				_next1Trigger = value;
				OnPropertyChanged (() => Next1Trigger);
			}
		}

		public TranslatedString Next2Trigger
		{
			get{ return _next2Trigger; }
			set
			{
				_next2Trigger = value;
				OnPropertyChanged (() => Next2Trigger);
			}
		}

		public CourseTreeNode Next1
		{
			get{ return _next1; }
			set
			{
				// Detaches the old child first so a replaced node no longer reports this node as
				// its parent.
				if (_next1 != null)
				{
					_next1.Parent = null;
				}
				_next1 = value;
				if (_next1 != null)
				{
					// Parent has a private setter, so these successor setters are the only place a
					// node gets linked to a parent.
					_next1.Parent = this;
				}
				OnPropertyChanged (() => Next1);
				OnPropertyChanged (() => TransitionType);
			}
		}

		public CourseTreeNode Next2
		{
			get{ return _next2; }
			set
			{
				if (_next2 != null)
				{
					_next2.Parent = null;
				}
				_next2 = value;
				if (_next2 != null)
				{
					_next2.Parent = this;
				}
				OnPropertyChanged (() => Next2);
				OnPropertyChanged (() => TransitionType);
			}
		}

		public CourseTreeNode Parent { get; private set; }

		/// <summary>
		/// The data objects below are assigned from outside and are only subscribed to when
		/// SetNewData is given data.
		/// </summary>
		public BoolData IsNext1Active { get; set; }

		public BoolData IsNext2Active { get; set; }

		public IntData StartPosition { get; set; }

		public IntData HomePosition { get; set; }

		public bool IsStartPosition
		{
			get{ return _isStartPosition; }
			internal set
			{
				_isStartPosition = value;
				OnPropertyChanged (() => IsStartPosition);
			}
		}

		public bool IsHomePosition
		{
			get{ return _isHomePosition; }
			internal set
			{
				_isHomePosition = value;
				OnPropertyChanged (() => IsHomePosition);
			}
		}

		public bool IsHighlighted
		{
			get { return _isHighlighted; }
			internal set
			{
				_isHighlighted = value;
				OnPropertyChanged (() => IsHighlighted);
			}
		}

		public UIntData ActiveWaypoint { get; set; }

		public BoolData IsMoving { get; set; }

		public bool IsActiveWaypoint
		{
			get { return _isActiveWaypoint; }
			internal set
			{
				_isActiveWaypoint = value;
				OnPropertyChanged (() => IsActiveWaypoint);
			}
		}

		/// <summary>
		/// No model is attached yet; the index assignment refreshes the icons, but with no start or
		/// home data both flags stay false.
		/// </summary>
		public CourseTreeNode(int positionIndex)
			: base(null)
		{
			PositionIndex = positionIndex;
		}

		protected override void OnPropertyChanged(PropertyName property)
		{
			// Duplicate nodes must not rewrite the link indexes of the shared position data.
			if (property.Equals(() => Next1) && Model != null && !IsDuplicate)
			{
				// For a Next1 child with PositionIndex 5 the model gets IndexNext1 = 5; clearing
				// the link writes null.
				Model.IndexNext1 = GetChildIndex(Next1);
			}
			if (property.Equals(() => Next2) && Model != null && !IsDuplicate)
			{
				Model.IndexNext2 = GetChildIndex(Next2);
			}
			if (property.Equals(() => PositionIndex))
			{
				RefreshPositionIcons();
			}
			base.OnPropertyChanged(property);
		}

		protected override void OnModelPropertyChanged(PropertyName property)
		{
			ModelPropertyChanged?.Invoke((Model as object), new PropertyChangedEventArgs(property.Name));
		}

		int? GetChildIndex(CourseTreeNode child)
		{
			if (child == null)
			{
				return null;
			}

			return child.PositionIndex;
		}

		void RefreshPositionIcons()
		{
			// With a start value of 3, node 3 gets IsStartPosition true and node 4 gets false;
			// without StartPosition the value is null and no node is marked.
			int? startPositionIndex = StartPosition?.Value;
			// HasValue is checked so a missing start or home setting never marks a node.
			IsStartPosition = (startPositionIndex == PositionIndex && startPositionIndex.HasValue);
			int? homePositionIndex = HomePosition?.Value;
			IsHomePosition = (homePositionIndex == PositionIndex && homePositionIndex.HasValue);
		}

		/// <summary>
		/// Follows Parent links upward and returns the first node that has no parent.
		/// </summary>
		public CourseTreeNode FindRootNode()
		{
			var node = this;
			// Assumes the links form a tree; a cycle through Parent would never end.
			while (node.Parent != null)
			{
				node = node.Parent;
			}
			return node;
		}

		/// <summary>
		/// Non-null data adds the handlers and null data removes them; each non-null call adds
		/// another subscription, so a node is attached once and then detached with null.
		/// </summary>
		public void SetNewData(PositionData data)
		{
			if (data != null)
			{
				// Subscriptions are made on attach and removed on detach, so the data objects must
				// be assigned before SetNewData is called and not swapped in between.
				if (StartPosition != null)
				{
					StartPosition.PropertyChanged += ParameterPositionPropertyChanged;
				}
				if (HomePosition != null)
				{
					HomePosition.PropertyChanged += ParameterPositionPropertyChanged;
				}
				if (ActiveWaypoint != null)
				{
					ActiveWaypoint.PropertyChanged += ActiveWaypointPropertyChanged;
				}
				if (IsMoving != null)
				{
					IsMoving.PropertyChanged += ActiveWaypointPropertyChanged;
				}
			}
			else
			{
				if (StartPosition != null)
				{
					StartPosition.PropertyChanged -= ParameterPositionPropertyChanged;
				}
				if (HomePosition != null)
				{
					HomePosition.PropertyChanged -= ParameterPositionPropertyChanged;
				}
				if (ActiveWaypoint != null)
				{
					ActiveWaypoint.PropertyChanged -= ActiveWaypointPropertyChanged;
				}
				if (IsMoving != null)
				{
					IsMoving.PropertyChanged -= ActiveWaypointPropertyChanged;
				}
			}

			// Icons are refreshed before the model is replaced so they reflect the current start
			// and home settings even when data is null.
			RefreshPositionIcons();
			ResetModel(data);
		}

		/// <summary>
		/// Only changes to Value move the start or home marker.
		/// </summary>
		void ParameterPositionPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Value")
			{
				RefreshPositionIcons();
			}
		}

		void ActiveWaypointPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Value")
			{
				bool? movementActive = IsMoving?.Value;
				// The active marker only shows while motion runs; an unknown moving state counts
				// as stopped.
				if (movementActive != null && movementActive.Value)
				{
					// While moving with ActiveWaypoint 4, only the node with PositionIndex 4 is
					// marked; a missing ActiveWaypoint gives null, which never equals an index.
					IsActiveWaypoint = (ActiveWaypoint?.Value) == PositionIndex;
				}
				else
				{
					IsActiveWaypoint = false;
				}
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public IEnumerator<CourseTreeNode> GetEnumerator()
		{
			return new Enumerator(this);
		}

		/// <summary>
		/// Yields ancestors from nearest to root, and the node itself first when includingSelf is
		/// true.
		/// </summary>
		public IEnumerable<CourseTreeNode> GetParents(bool includingSelf = false)
		{
			var node = this;
			if (includingSelf)
			{
				yield return node;
			}
			while (node.Parent != null)
			{
				yield return node.Parent;
				node = node.Parent;
			}
		}

		/// <summary>
		/// Walks the subtree without recursion; the stack holds ancestors whose remaining work (a
		/// Next2 subtree or the ancestor itself) is still pending.
		/// </summary>
		class Enumerator : IEnumerator<CourseTreeNode>
		{
			CourseTreeNode _start;
			CourseTreeNode _current;
			Stack<CourseTreeNode> _stack;

			public CourseTreeNode Current
			{
				get
				{
					return _current;
				}
			}

			object System.Collections.IEnumerator.Current
			{
				get
				{
					return _current;
				}
			}

			public Enumerator(CourseTreeNode node)
			{
				_start = node;
				Reset();
			}

			public void Dispose()
			{
				_start = null;
				Reset();
			}

			public void Reset()
			{
				_current = null;
				_stack = new Stack<CourseTreeNode>();
			}

			/// <summary>
			/// A null _current means iteration has not started. After Reset, the walk starts again
			/// from the start node; after Dispose, _start is null, so nothing more is yielded.
			/// </summary>
			public bool MoveNext()
			{
				if (_current == null && _start != null)
				{
					// Post-order: the first node is the deepest one reached from the start by
					// taking Next1, or Next2 where there is no Next1; the start node comes last.
					Descend(_start);
					return true;
				}

				// Trace for A with leaf children B (Next1) and C (Next2): the first call pushes A
				// and yields B; the second pops A, sees it came from B, pushes A again and yields
				// C; the third pops A and yields it; the fourth finds the stack empty and returns
				// false.
				if (_stack.Count > 0)
				{
					var node = _stack.Pop();
					// Coming back from Next1 means the Next2 subtree still has to be visited
					// before the node itself; coming back from Next2 yields the node.
					if (node.Next1 == _current && node.Next2 != null)
					{
						_stack.Push(node);
						Descend(node.Next2);
					}
					else
					{
						_current = node;
					}
					return true;
				}

				return false;
			}

			void Descend(CourseTreeNode node)
			{
				_current = node;
				while (_current.Next1 != null || _current.Next2 != null)
				{
					_stack.Push(_current);
					// Next1 is taken when present, and Next2 only when a node has no Next1.
					_current = _current.Next1 ?? _current.Next2;
				}
			}
		}

		public override string ToString()
		{
			// Missing links format as empty text, e.g. "Index: 2, Next1: 3, Next2: , Parent: 1".
			return string.Format("Index: {0}, Next1: {1}, Next2: {2}, Parent: {3}", PositionIndex, Next1?.PositionIndex, Next2?.PositionIndex, Parent?.PositionIndex);
		}
	}

	public static class Extensions
	{
		public static CourseTreeNode GetSourceNode(this DragDropParameter parameter)
		{
			// Returns null when the drag source is not a course tree node.
			return parameter.Source as CourseTreeNode;
		}

		public static CourseTreeNode GetTargetNode(this DragDropParameter parameter)
		{
			return parameter.Target as CourseTreeNode;
		}
	}
}
