using System;
using System.Collections;
using System.Collections.Generic;

namespace DataTypes
{
	/// <summary>
	/// An action the user took that can be undone and redone.
	/// </summary>
	public interface IUserAction
	{
		string Name { get; }
		bool Redo();
		bool Undo();
	}

	/// <summary>
	/// Base of the undoable actions. Redo/Undo call OnRedo/OnUndo; a false return means the action
	/// did not run and is not moved to the other stack.
	/// </summary>
	public abstract class UserAction : IUserAction
	{
		protected UserAction()
		{
		}

		public string Name
		{
			get { return GetName(); }
		}

		protected abstract string GetName();

		public bool Redo()
		{
			return OnRedo(EventArgs.Empty);
		}

		public bool Undo()
		{
			return OnUndo(EventArgs.Empty);
		}

		protected virtual bool OnRedo(EventArgs e)
		{
			return true;
		}

		protected virtual bool OnUndo(EventArgs e)
		{
			return true;
		}
	}

	/// <summary>
	/// An action that can be told whether to refresh the view after it runs.
	/// </summary>
	public abstract class RefreshAction : UserAction
	{
		private bool mRefresh;

		protected RefreshAction(bool refresh)
		{
			mRefresh = refresh;
		}

		public bool Refresh
		{
			get { return mRefresh; }
			set { mRefresh = value; }
		}
	}

	public class UserActionCollection : CollectionBase
	{
		public int Add(UserAction action)
		{
			return List.Add(action);
		}

		public UserAction this[int index]
		{
			get { return (UserAction)List[index]; }
		}
	}

	public class UserActionEventArgs : EventArgs
	{
		private IUserAction mAction;

		public UserActionEventArgs(IUserAction action)
		{
			mAction = action;
		}

		public IUserAction Action
		{
			get { return mAction; }
		}
	}

	public delegate void UserActionOccurredEventHandler(object sender, UserActionEventArgs e);

	public interface IUserActionProvider
	{
		event UserActionOccurredEventHandler UserActionOccurred;
	}

	/// <summary>
	/// A last-in first-out stack of user actions holding at most Capacity entries; pushing onto a
	/// full stack drops the oldest entry.
	/// </summary>
	public class UserActionStack
	{
		public delegate void ItemPushedEventHandler(object sender, EventArgs e);
		public delegate void ItemPoppedEventHandler(object sender, EventArgs e);

		public event ItemPushedEventHandler ItemPushed;
		public event ItemPoppedEventHandler ItemPopped;

		private List<IUserAction> mItems;
		private int mCapacity;

		public UserActionStack(int capacity)
		{
			mCapacity = capacity;
			mItems = new List<IUserAction>(capacity);
		}

		public int Count
		{
			get { return mItems.Count; }
		}

		public void Push(IUserAction action)
		{
			if (mItems.Count >= mCapacity)
				mItems.RemoveAt(0);
			mItems.Add(action);
			if (ItemPushed != null)
				ItemPushed(this, EventArgs.Empty);
		}

		public IUserAction Pop()
		{
			IUserAction action = Peek();
			mItems.RemoveAt(mItems.Count - 1);
			if (ItemPopped != null)
				ItemPopped(this, EventArgs.Empty);
			return action;
		}

		public IUserAction Peek()
		{
			return mItems[mItems.Count - 1];
		}

		public void Clear()
		{
			mItems.Clear();
		}
	}

	public delegate void RedoActionAddedEventHandler(object sender, EventArgs e);
	public delegate void RedoActionRemovedEventHandler(object sender, EventArgs e);
	public delegate void UndoActionAddedEventHandler(object sender, EventArgs e);
	public delegate void UndoActionRemovedEventHandler(object sender, EventArgs e);

	/// <summary>
	/// A document that keeps undo and redo stacks.
	/// </summary>
	public interface IUserActionContainer
	{
		UserActionStack RedoStack { get; }
		UserActionStack UndoStack { get; }
		event RedoActionAddedEventHandler RedoActionAdded;
		event RedoActionRemovedEventHandler RedoActionRemoved;
		event UndoActionAddedEventHandler UndoActionAdded;
		event UndoActionRemovedEventHandler UndoActionRemoved;
	}
}
