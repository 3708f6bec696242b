// Replacement for the engine runtime's undo framework (Sims3.Command, Sims3.CompoundCommand,
// Sims3.UndoManager): the editor's commands run, undo, redo, group and merge through it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sims3
{
    public abstract class Command : IDisposable
    {
        private bool mGroupWithPrevious;

        protected Command()
        {
        }

        protected Command(bool groupWithPrevious)
        {
            mGroupWithPrevious = groupWithPrevious;
        }

        // Undone and redone in one step with the command submitted before it.
        internal bool GroupWithPrevious
        {
            get { return mGroupWithPrevious; }
        }

        public abstract bool Execute();

        public abstract void Undo();

        public virtual void Redo()
        {
            Execute();
        }

        public virtual bool IsExtendable(Command possibleExtension)
        {
            return false;
        }

        public virtual void Extend(Command possibleExtension)
        {
        }

        public virtual void Dispose()
        {
        }
    }

    public class CompoundCommand : Command
    {
        private string mName;
        private List<Command> mCommands = new List<Command>();

        public CompoundCommand(bool groupWithPrevious, string name) : base(groupWithPrevious)
        {
            mName = name;
        }

        public void Add(Command command)
        {
            mCommands.Add(command);
        }

        // Runs the parts in order; when one fails, the parts already run are undone.
        public override bool Execute()
        {
            for (int i = 0; i < mCommands.Count; ++i)
            {
                if (!mCommands[i].Execute())
                {
                    for (int j = i - 1; j >= 0; --j)
                    {
                        mCommands[j].Undo();
                    }
                    return false;
                }
            }
            return true;
        }

        public override void Undo()
        {
            for (int i = mCommands.Count - 1; i >= 0; --i)
            {
                mCommands[i].Undo();
            }
        }

        public override void Redo()
        {
            foreach (Command command in mCommands)
            {
                command.Redo();
            }
        }

        // A compound of the same shape (a drag step of RotateRoadTool) merges part by part.
        public override bool IsExtendable(Command possibleExtension)
        {
            CompoundCommand other = possibleExtension as CompoundCommand;
            if (other == null || other.mName != mName || other.mCommands.Count != mCommands.Count)
            {
                return false;
            }
            for (int i = 0; i < mCommands.Count; ++i)
            {
                if (!mCommands[i].IsExtendable(other.mCommands[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public override void Extend(Command possibleExtension)
        {
            CompoundCommand other = (CompoundCommand)possibleExtension;
            for (int i = 0; i < mCommands.Count; ++i)
            {
                mCommands[i].Extend(other.mCommands[i]);
            }
        }

        public override void Dispose()
        {
            foreach (Command command in mCommands)
            {
                command.Dispose();
            }
            mCommands.Clear();
        }
    }

    public class UndoManager
    {
        private static UndoManager sInstance = new UndoManager();

        // Commands [0, mCurrent) are done and can be undone; [mCurrent, Count) can be redone.
        private List<Command> mCommands = new List<Command>();
        private int mCurrent;
        private int mStackSizeLimit;

        public static UndoManager Instance
        {
            get { return sInstance; }
        }

        // Most undo steps kept (a group is one step); 0 keeps all.
        public int StackSizeLimit
        {
            get { return mStackSizeLimit; }
            set
            {
                mStackSizeLimit = value;
                DropOldest();
            }
        }

        public bool CanUndo
        {
            get { return mCurrent > 0; }
        }

        public bool CanRedo
        {
            get { return mCurrent < mCommands.Count; }
        }

        // Executes the command; on success it drops the redo steps and either extends the
        // previous command with it or pushes it.
        public bool Submit(Command command)
        {
            if (!command.Execute())
            {
                command.Dispose();
                return false;
            }

            DisposeRange(mCurrent, mCommands.Count - mCurrent);
            if (mCurrent > 0 && mCommands[mCurrent - 1].IsExtendable(command))
            {
                mCommands[mCurrent - 1].Extend(command);
                command.Dispose();
                return true;
            }

            mCommands.Add(command);
            mCurrent = mCommands.Count;
            DropOldest();
            return true;
        }

        public void Undo()
        {
            Command command;
            do
            {
                if (mCurrent == 0)
                {
                    return;
                }
                command = mCommands[--mCurrent];
                command.Undo();
            }
            while (command.GroupWithPrevious);
        }

        public void Redo()
        {
            do
            {
                if (mCurrent == mCommands.Count)
                {
                    return;
                }
                mCommands[mCurrent++].Redo();
            }
            while (mCurrent < mCommands.Count && mCommands[mCurrent].GroupWithPrevious);
        }

        public void ClearUndoStack()
        {
            DisposeRange(0, mCommands.Count);
            mCurrent = 0;
        }

        // The latest done command of exactly that type, or null.
        public Command GetMostRecentCommandOfType(Type type)
        {
            for (int i = mCurrent - 1; i >= 0; --i)
            {
                if (mCommands[i].GetType() == type)
                {
                    return mCommands[i];
                }
            }
            return null;
        }

        // Done commands below the one being undone, oldest first.
        public void GetCommandsOfBaseTypeBeforeCurrent(Type baseType, ref ArrayList result)
        {
            Collect(baseType, 0, mCurrent, ref result);
        }

        // Undone commands above the one being redone, oldest first.
        public void GetCommandsOfBaseTypeAfterCurrent(Type baseType, ref ArrayList result)
        {
            Collect(baseType, mCurrent, mCommands.Count, ref result);
        }

        private void Collect(Type baseType, int from, int to, ref ArrayList result)
        {
            if (result == null)
            {
                result = new ArrayList();
            }
            for (int i = from; i < to; ++i)
            {
                if (baseType.IsInstanceOfType(mCommands[i]))
                {
                    result.Add(mCommands[i]);
                }
            }
        }

        // Drops whole oldest steps while there are more than StackSizeLimit.
        private void DropOldest()
        {
            int steps = 0;
            for (int i = 0; i < mCommands.Count; ++i)
            {
                if (i == 0 || !mCommands[i].GroupWithPrevious)
                {
                    ++steps;
                }
            }
            while (mStackSizeLimit > 0 && steps > mStackSizeLimit)
            {
                int count = 1;
                while (count < mCommands.Count && mCommands[count].GroupWithPrevious)
                {
                    ++count;
                }
                DisposeRange(0, count);
                mCurrent = System.Math.Max(0, mCurrent - count);
                --steps;
            }
        }

        private void DisposeRange(int index, int count)
        {
            List<Command> removed = mCommands.GetRange(index, count);
            mCommands.RemoveRange(index, count);
            foreach (Command command in removed)
            {
                command.Dispose();
            }
        }
    }
}
