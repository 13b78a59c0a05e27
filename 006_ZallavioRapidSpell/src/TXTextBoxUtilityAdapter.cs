/*
 * Keeps spelling underlines as character formatting inside a TX Text Control. Each entry added to
 * or dropped from the inherited underlines list is mirrored in the control: the code selects the
 * span, switches the selection's underline flag through TXAPI, and puts the caret back. The
 * inherited painting hooks do nothing here. Key handling works as a pair. OnKeyDown records the
 * caret in keydownfrom and sets RapidSpellAsYouType.lockScanText when typing begins beside an
 * underline or at the start of the text. OnKeyUp clears underline formatting from the span typed
 * since then, releases the flag and forces a text-changed event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.RapidSpell.FrameWorkSpecific;

namespace Zallavio.RapidSpell
{
    public class TXTextBoxUtilityAdapter : TextBoxUtilityAdapter
    {

        #region attributes

        /// <summary>
        /// Holds -1 when no key press is pending; otherwise it is the caret position OnKeyDown saw,
        /// which OnKeyUp reads and then resets.
        /// </summary>
        int keydownfrom = -1;

        #endregion

        #region constructors

        public TXTextBoxUtilityAdapter(IAYTTextBox t) 
            : base(t)
        {         
        }

        #endregion

        #region methods

        /// <summary>
        /// An exact start/end match means the span is already recorded, so nothing changes. Entries
        /// lying wholly inside the new span are dropped from the list, because the new formatting
        /// covers them. Example: with 5..10 recorded, Underline(3,12) drops 5..10 and adds 3..12,
        /// while Underline(5,10) does nothing. The style and colour are stored on the entry, but
        /// only the control's plain underline flag is set.
        /// </summary>
        public override void Underline(int start, int end, UnderlineStyle u, Color c)
        {
            bool found = false;
            for (int i = 0; i < underlines.Count; i++)
            {
                Underline current = (Underline)underlines[i];
                if (current.Start == start && current.End == end) found = true;
                else if (current.Start >= start && current.End <= end)
                {
                    underlines.RemoveAt(i);
                    // Step back so the entry that shifted into slot i is not skipped.
                    i--;
                }
            }
            if (!found)
            {
                
                // Locks the same textBox object as RemoveUnderline and OnKeyUp, so their
                // select-format-restore sequences never interleave.
                lock (textBox)
                {
                    underlines.Add(new Underline(start, end, u, c));
                    int oldselstart = textBox.SelectionStart;
                    TXAPI.SetLockWindowUpdate(textBox.Handle, true);
                    textBox.SelectionStart = start;
                    textBox.SelectionLength = end - start;
                    TXAPI.UnderlineWavy(textBox.Handle);
                    // The caret returns to its old start with no selection, so any selection
                    // length the user had is not kept.
                    textBox.SelectionLength = 0;
                    textBox.SelectionStart = oldselstart;
                    TXAPI.SetLockWindowUpdate(textBox.Handle, false);
                }
            }
        }

        public override void RemoveAllUnderlines()
        {
            // The i--, i++ pair leaves i at 0, so each pass handles whichever entry is first.
            // RemoveUnderline always drops at least that entry, because an entry lies within its
            // own span, so the list shrinks until it is empty and the loop ends.
            for (int i = 0; i < underlines.Count; i--, i++)
                RemoveUnderline(((Underline)underlines[i]).Start, ((Underline)underlines[i]).End, 
                    ((Underline)underlines[i]).Style, ((Underline)underlines[i]).Color);

            Refresh();
        }

        /// <summary>
        /// Drops every recorded entry lying within start..end. Only if one was dropped does it
        /// clear underline formatting over the whole given span. Example: with entries 2..4 and
        /// 8..12, RemoveUnderline(0,7) drops 2..4, keeps 8..12 and clears formatting on 0..7. The
        /// style and colour arguments are not compared.
        /// </summary>
        public override void RemoveUnderline(int start, int end, UnderlineStyle u, Color c)
        {
            Underline current;
            bool removed = false;
            for (int i = 0; i < underlines.Count; i++)
            {
                current = (Underline)underlines[i];
                if (current.Start >= start && current.End <= end)
                {
                    current.Start = start;
                    current.End = end;
                    removed = true;
                    underlines.RemoveAt(i);
                    i--;
                }
            }

            if (removed)
            {
                lock (textBox)
                {
                    int oldselstart = textBox.SelectionStart;
                    TXAPI.SetLockWindowUpdate(textBox.Handle, true);
                    textBox.SelectionStart = start;
                    textBox.SelectionLength = end - start;
                    TXAPI.RemoveUnderlineWavy(textBox.Handle);
                    textBox.SelectionStart = oldselstart;
                    textBox.SelectionLength = 0;
                    TXAPI.SetLockWindowUpdate(textBox.Handle, false);
                }
            }
        }
        #endregion

        protected override void OnKeyDown(object sender, KeyEventArgs e)
        {
                //ensure that if cursor is inserting at the start of text with no underlines that
                //it doesn't mark for whole paragraph indescriminately

                //cursor is inserting inside text, but not inside underline, but is adjacent to text inside but not inside underline
                if (keydownfrom == -1 &&
                    textBox.SelectionStart > 0 &&
                    textBox.SelectionLength == 0 &&
                    !isInUnderline(textBox.SelectionStart) &&
                    (isInUnderline(textBox.SelectionStart - 1) ||
                    ((isInUnderline(textBox.SelectionStart + 1)) && currentText[textBox.SelectionStart - 1] == '\r')) ||

                    //or start of text with no underlines, stops unnecessary scanText of entire para
                    textBox.SelectionStart == 0 && textBox.SelectionLength == 0)
                {
                    // Sets the shared static flag, which OnKeyUp always clears again.
                    RapidSpellAsYouType.lockScanText = true;
                    keydownfrom = textBox.SelectionStart;
                }
            base.OnKeyDown(sender, e);
        }

        protected override void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (keydownfrom != -1)
            {
                int keyupto = 0;
                lock (textBox)
                {
                    keyupto = textBox.SelectionStart;

                    // Acts only when no recorded underline starts or ends between the key-down
                    // position and the caret now.
                    if (!underlinesInRegion(keydownfrom, keyupto))
                    {
                        // Again && binds before ||: either keydownfrom is past the start and not
                        // strictly inside an underline, or it is 0. Both cases need no selection
                        // at key up.
                        if (keydownfrom > 0 &&
                        textBox.SelectionLength == 0 &&
                        !isInUnderline(keydownfrom)
                        || keydownfrom == 0 &&
                        textBox.SelectionLength == 0)
                        {
                            TXAPI.SetLockWindowUpdate(textBox.Handle, true);
                            // Selects the span between the two positions in whichever order they
                            // fall. Example: keydownfrom 10 with three characters typed gives
                            // keyupto 13 and clears 10..13, while a backspace giving keyupto 9
                            // clears 9..10.
                            if (keyupto > keydownfrom)
                            {
                                textBox.SelectionStart = keydownfrom;
                                textBox.SelectionLength = keyupto - keydownfrom;
                            }
                            else
                            {
                                textBox.SelectionStart = keyupto;
                                textBox.SelectionLength = keydownfrom - keyupto;
                            }
                            TXAPI.RemoveUnderlineWavy(textBox.Handle);
                            textBox.SelectionStart = keyupto;
                            textBox.SelectionLength = 0;
                            TXAPI.SetLockWindowUpdate(textBox.Handle, false);
                            // Cleared before forceTextChangedEvent runs, so any handler reached
                            // from it already sees the flag as false.
                            RapidSpellAsYouType.lockScanText = false;
                            forceTextChangedEvent();
                        }
                    }
                }
            }
            // Reset on every key up, whether or not a span was cleared, so a stale position never
            // carries into the next key press.
            RapidSpellAsYouType.lockScanText = false;
            keydownfrom = -1;
            base.OnKeyUp(sender, e);
        }

        protected override void OnMouseReleased(object sender, MouseEventArgs e)
        {
            base.OnMouseReleased(sender, e);
        }

        /// <summary>
        /// Underlines are character formatting set through the control's selection, so these
        /// inherited drawing hooks draw nothing.
        /// </summary>
        protected override void paint()
        {
        }
       
        protected override void prePaint()
        {
        }
        public override void FullPaint(bool refreshTextBox)
        {

        }

        void checkCursorUnderline()
        {
            System.Console.WriteLine("CU---");
            if (textBox.SelectionStart == textBox.Text.Length)
            {
                TXAPI.SetLockWindowUpdate(textBox.Handle, true);
                if (TXAPI.IsWavyUnderline(textBox.Handle))
                    TXAPI.RemoveUnderlineWavy(textBox.Handle);
                TXAPI.SetLockWindowUpdate(textBox.Handle, false);
            }
            else if (textBox.SelectionLength == 0)
            {
                TXAPI.SetLockWindowUpdate(textBox.Handle, true);
                if (isInUnderline(textBox.SelectionStart-1))
                {
                    System.Console.WriteLine(isInUnderline(textBox.SelectionStart - 1));
                    if (!isInUnderline(textBox.SelectionStart))
                    {
                        System.Console.WriteLine("!!!" + isInUnderline(textBox.SelectionStart));
                        textBox.SelectionLength = 0;
                        TXAPI.RemoveUnderlineWavy(textBox.Handle);
                    }
                    textBox.SelectionLength = 0;
                    
                }
                    
                TXAPI.SetLockWindowUpdate(textBox.Handle, false);
            }
        }

        /// <summary>
        /// Checks strictly inside: for an entry 5..10, positions 6 to 9 give true while 5 and 10
        /// give false. All entries are checked without stopping early, and an empty list gives
        /// false.
        /// </summary>
        bool isInUnderline(int pos)
        {//returns true if pos inside an underlined section
            bool result = false;
            for (int i = 0; i < underlines.Count; i++)
            {
                Underline current = (Underline)underlines[i];
                if (current.Start < pos && current.End > pos)
                    result = true;
            }
            return result;
        }

        /// <summary>
        /// Swaps the ends so rs &lt;= re, then reports an entry whose start falls in rs..re-1 or
        /// whose end falls in rs+1..re. Example: region 3..8 hits entry 5..10 through its start,
        /// while region 6..8 lies strictly within 5..10, touches neither end and gives false.
        /// </summary>
        bool underlinesInRegion(int rs, int re)
        { //returns true if any udnerlined text is inside or overlapping region
            if (re < rs)
            {
                int temp = re;
                re = rs;
                rs = temp;
            }

            bool result = false;
            for (int i = 0; i < underlines.Count; i++)
            {
                Underline current = (Underline)underlines[i];
                if (rs <= current.Start && re > current.Start
                    || rs < current.End && re >= current.End)
                    result = true;
            }
            return result;
        }

    }
   
}
