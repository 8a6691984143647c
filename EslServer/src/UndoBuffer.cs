/*
 * Keeps a string with undo and redo history: setting Text pushes the old value and clears redo,
 * and Ctrl+Z or Ctrl+Y keys move values between the stacks.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace EslServer
{
    public class UndoBuffer
    {
        private readonly Stack<string> undoStack = new Stack<string>();
        private readonly Stack<string> redoStack = new Stack<string>();
        private string _Text;

        public bool ProcessKeyEvent(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.Z | Keys.Control))
            {
                if (undoStack.Count > 0)
                {
                    redoStack.Push(_Text);
                    _Text = undoStack.Pop();
                    // Modified turns false once undo history runs out, meaning Text is back at its
                    // value from the last EmptyUndoBuffer.
                    Modified = undoStack.Count != 0;
                    return (true);
                }
            }
            else if (keyData == (Keys.Y | Keys.Control))
            {
                if (redoStack.Count > 0)
                {
                    undoStack.Push(_Text);
                    _Text = redoStack.Pop();
                    Modified = true;
                    return (true);
                }
            }
            // False means the key was not handled, including Ctrl+Z or Ctrl+Y with nothing to undo
            // or redo.
            return (false);
        }

        public string Text
        {
            get => _Text;
            set
            {
                // The first set pushes the initial null, so undo can return Text to null.
                undoStack.Push(Text);
                redoStack.Clear();
                Modified = true;
                _Text = value;
            }
        }

        public bool Modified { get; set; }

        public void EmptyUndoBuffer()
        {
            Modified = false;
            undoStack.Clear();
            redoStack.Clear();
        }
    }
}
