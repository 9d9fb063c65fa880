/*
 * Drives one Word document held by a WinWordControl: it loads the document from a template, fills
 * and reads bookmarks, saves, compares, prints, exports and tidies pages, and deletes its
 * temporary files when the document closes. Most public operations come in pairs. The public
 * method wraps its arguments in a QueuedThreadTask subclass from the end of the file and queues it
 * on the QueuedThreadClass given to Initialize; with no queue it calls the matching do_ method at
 * once, and a task's Execute later calls that same do_ method. State shared across calls lives in
 * m_filename and m_templateName, which do_CloseDocument deletes, and in m_printerSettings, which
 * PrintSetup fills and do_Print reads. A document must be loaded before the bookmark, save, print
 * and compare calls have anything to act on.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Drawing.Printing;

using Microsoft.Office.Interop;
using Microsoft.Office.Interop.Word;
using Word = Microsoft.Office.Interop.Word;

namespace WordReport
{
   /// <summary>
   /// The Report Word Document Class
   /// </summary>
   public partial class ReportWordDocument
   {
      #region Events

      /// <summary>
      /// Each event is raised at the end of its do_ method, on whatever thread runs that method, so
      /// with a queue the handlers may not run on the caller's thread.
      /// </summary>
      public event ProgressCallBack DocumentLoaded;
      public event ProgressCallBack DocumentClosed;
      /// <summary>
      /// Raised after every do_SetTextToBookmark call, even when the bookmark is missing and
      /// nothing was written.
      /// </summary>
      public event ProgressCallBack TextToBookmarkSet;
      public event ProgressCallBack Exported;
      public event ProgressCallBack Printed;
      public event ProgressCallBack PageBreaksInserted;
      #endregion
      #region Properties

      /// <summary>
      /// Flag that tells if WinWordControl is ready for show (ONLY for WinMdi mode)
      /// </summary>
      public bool ReadyForShow
      {
         get
         {
            return m_readyForShow;
         }
         set
         {
            m_readyForShow = value;
         }
      }

      /// <summary>
      /// Used both as the window caption in do_LoadFromTemplate and as part of the temporary path
      /// in generateFilenameFromName, so set it before loading or saving.
      /// </summary>
      public string Name
      {
         get
         {
            return m_name;
         }
         set
         {
            m_name = value;
         }
      }

      /// <summary>
      /// Null until do_SaveToFile or a compare assigns it; do_Compare reads this value from the
      /// reference document at the time the compare runs.
      /// </summary>
      public string Filename
      {
         get
         {
            return m_filename;
         }
      }

      /// <summary>
      /// PrintSetup hands this object to the print dialog, which edits it in place; do_Print then
      /// reads its PrinterName, Copies and Collate.
      /// </summary>
      public PrinterSettings PrinterSettings
      {
         get
         {
            return m_printerSettings;
         }
         set
         {
            m_printerSettings = value;
         }
      }

      /// <summary>
      /// Casts the control's current document on every access instead of caching it, so it follows
      /// a document attached by a compare; a null WordDoc gives null, which the null checks below
      /// rely on.
      /// </summary>
      public Microsoft.Office.Interop.Word.Document WordDocument
      {
         get
         {
            return (Microsoft.Office.Interop.Word.Document)m_winWordControl.WordDoc;
         }
      }

      public ReportWordApplication ReportWordApplication
      {
         get
         {
            return m_reportWordApplication;
         }
      }

      /// <summary>
      /// Needs a loaded document, because the caption is read straight from its active window.
      /// </summary>
      public string WindowCaption
      {
         get
         {
            return WordDocument.ActiveWindow.Caption;
         }
      }

      /// <summary>
      /// Null until Initialize is called, and while it is null every queued operation runs
      /// directly.
      /// </summary>
      public QueuedThreadClass UpdateDocumentThreadClass
      {
         get
         {
            return m_updateDocumentThreadClass;
         }
      }

      /// <summary>
      /// Reads the live view setting, which ToggleTableGridlines, ShowTableGridlines and
      /// HideTableGridlines change.
      /// </summary>
      public bool TableGridlines
      {
         get
         {
            return WordDocument.ActiveWindow.View.TableGridlines;
         }
      }
      #endregion
      #region Constructor

      /// <summary>
      /// Construct the ReportWordDocument using a reference to a 
      /// ReportWordApplication and WinWordControl
      /// </summary>
      /// <param name="productName">Product name</param>
      public ReportWordDocument(ReportWordApplication reportWordApplication,
                                WinWordControl winWordControl,
                                string productName)
      {
         // No document exists yet at this point; LoadFromTemplate creates it.
         m_reportWordApplication = reportWordApplication;
         m_winWordControl = winWordControl;
         m_ProductName = productName;

         // Subscribing this empty handler keeps DocumentLoaded non-null from construction onward.
         DocumentLoaded += new ProgressCallBack(ReportWordDocument_DocumentLoaded);
      }
      #endregion

      #region Public Methods

      /// <summary>
      /// Place for a reference to the thread class
      /// </summary>
      /// <param name="threadClass">A reference to the thread class</param>
      public void Initialize(QueuedThreadClass threadClass)
      {
         // From now on, the paired public methods enqueue tasks instead of running; passing null
         // returns them to direct calls.
         m_updateDocumentThreadClass = threadClass;
      }

      public void BeginContainerThreadTask()
      {
         // Both container calls do nothing until Initialize supplies a queue; what they bracket is
         // up to QueuedThreadClass.
         if (m_updateDocumentThreadClass == null)
            return;

         m_updateDocumentThreadClass.BeginContainerThreadTask();
      }

      public void EndContainerThreadTask()
      {
         if (m_updateDocumentThreadClass == null)
            return;

         m_updateDocumentThreadClass.EndContainerThreadTask();
      }

      /// <summary>
      /// Close document
      /// </summary>
      /// <param name="saveToFile">Save document before closing if true</param>
      public void CloseDocument(bool saveToFile)
      {
         // With a queue the method only enqueues the task and returns at once, so the document can
         // still be open when the call returns; callers that need the result should wait for
         // DocumentClosed.
         if (m_updateDocumentThreadClass != null)
         {
            QueuedThreadTask t = new CloseDocumentThreadTask(this, saveToFile);
            m_updateDocumentThreadClass.AddTask(t);
            return;
         }
         do_CloseDocument(saveToFile);
      }

      public void do_CloseDocument(bool saveToFile)
      {
         m_winWordControl.CloseDocument(saveToFile);

         // The document is closed before its files are deleted. Only the file made by
         // do_SaveToFile or by a compare and a template loaded with deleteTemplate are removed.
         DeleteSavedFile();
         // DeleteTemplateFile also resets m_templateName, but m_filename keeps its value, so a
         // later close tries that path again and the File.Exists check keeps the repeat silent.
         DeleteTemplateFile();

         // Notify someone who cares that the document has just been closed
         if (DocumentClosed != null)
            DocumentClosed();
      }


      /// <summary>
      /// Load the word document from a template
      /// </summary>
      /// <param name="templateName">Document template to use</param>
      /// <param name="deleteTemplate">Delete the template file at closing time if TRUE</param>
      public void LoadFromTemplate(string templateName, bool deleteTemplate)
      {
         if (m_updateDocumentThreadClass != null)
         {
            QueuedThreadTask t = new LoadFromTemplateThreadTask(this, templateName, deleteTemplate);
            m_updateDocumentThreadClass.AddTask(t);
            return;
         }
         do_LoadFromTemplate(templateName, deleteTemplate);
      }

      /// <summary>
      /// Load the word document from a template
      /// </summary>
      /// <param name="templateName">Document template to use</param>
      /// <param name="deleteTemplate">Delete the template file at closing time if TRUE</param>
      public void do_LoadFromTemplate(string templateName, bool deleteTemplate)
      {
         // Without an application nothing is loaded and DocumentLoaded is not raised.
         if (m_reportWordApplication == null)
            return;

         // Saved for deletion at closing time
         if (deleteTemplate)
            m_templateName = templateName;

         // Caption and visibility are applied to the window of the document the control holds
         // right after it is created from the template.
         if (m_reportWordApplication.WordApplication.Documents != null)
         {
            // Create from template
            m_winWordControl.CreateDocumentFromTemplate(templateName);

            // Set its caption to something presentable
            WordDocument.ActiveWindow.Caption = m_name;

            // Make the window not visible
            WordDocument.ActiveWindow.Visible = false;
         }
         //force document active
         WordDocument.Activate();

         // Called as do_ rather than through the queue, because this method already runs inside
         // the load task when a queue exists, and queueing a second task would delay the
         // customization.
         do_CustomizeDocumentControls();

         // Notify someone who cares that the reportDocument is loaded and ready for edits
         if (DocumentLoaded != null)
            DocumentLoaded();         
      }

      public void CustomizeDocumentControls()
      {
         if (m_updateDocumentThreadClass != null)
         {
            QueuedThreadTask t = new CustomizeDocumentControlsThreadTask(this);
            m_updateDocumentThreadClass.AddTask(t);
            return;
         }
         do_CustomizeDocumentControls();
      }

      /// <summary>
      /// Hides screen tips, rulers and the horizontal scrollbar and switches to print layout; it
      /// does nothing when there is no document or window.
      /// </summary>
      public void do_CustomizeDocumentControls()
      {
         if (WordDocument == null || WordDocument.ActiveWindow == null)
         {
            return;
         }

         WordDocument.ActiveWindow.DisplayScreenTips = false;
         WordDocument.ActiveWindow.DisplayVerticalRuler = false;
         WordDocument.ActiveWindow.DisplayRightRuler = false;
         WordDocument.ActiveWindow.DisplayHorizontalScrollBar = false;
         WordDocument.ActiveWindow.View.Type = WdViewType.wdPrintView;

         WordDocument.ActiveWindow.DisplayRulers = false;
      }

      /// <summary>
      /// Set text to a bookmark
      /// </summary>
      public void SetTextToBookmark(string bookmarkName, string text)
      {
         // BookmarkEmpty.DoNone means an empty or null text is still written, which clears the
         // bookmark's content.
         SetTextToBookmark(bookmarkName, text, BookmarkEmpty.DoNone);
      }

      /// <summary>
      /// Set text to a bookmark
      /// this version of it does not use a background thread
      /// </summary>
      public void do_SetTextToBookmark(string bookmarkName, string text)
      {
          // Runs on the calling thread with DoNone, so it bypasses any queue and any tasks waiting
          // in it.
          do_SetTextToBookmark(bookmarkName, text, BookmarkEmpty.DoNone);
      }

      /// <summary>
      /// Set text to a bookmark
      /// this version of it does not use a background thread
      /// </summary>
      public void do_SetTextToBookmark(string bookmarkName, string text, BookmarkEmpty bookmarkEmpty)
      {
         // A bookmark the template lacks is left out; TextToBookmarkSet is raised for every call.
         if (WordDocument != null && WordDocument.Bookmarks.Exists(bookmarkName) &&
             !(bookmarkEmpty == BookmarkEmpty.Skip && string.IsNullOrEmpty(text)))
         {
            // The interop Bookmarks indexer takes the name as an object.
            object name = bookmarkName;
            Range range = WordDocument.Bookmarks[name].Range;
            // With Skip and "" the bookmark is left as it was; with DoNone and "" its old text is
            // removed.
            range.Text = text;
            // Word drops a bookmark whose text is replaced, so it is added again over the new text.
            object vRange = range;
            // Adding under an existing name moves that bookmark, so afterward it spans exactly the
            // new text, and a later SetTextToBookmark or GetTextFromBookmark finds it.
            WordDocument.Bookmarks.Add(bookmarkName, ref vRange);
         }

         if (TextToBookmarkSet != null)
            TextToBookmarkSet();
      }

      /// <summary>
      /// Read the text of a bookmark, as do_SetTextToBookmark put it there
      /// </summary>
      /// <param name="text">Left as it was when the document has no such bookmark</param>
      public void GetTextFromBookmark(string bookmarkName, ref string text)
      {
         if (WordDocument == null || !WordDocument.Bookmarks.Exists(bookmarkName))
            return;

         object name = bookmarkName;
         // Word's paragraph marks and end-of-cell marks are rewritten by NormalizeString into
         // newline text.
         text = NormalizeString(WordDocument.Bookmarks[name].Range.Text);
      }

      /// <summary>
      /// Set text to a bookmark
      /// </summary>
      public void SetTextToBookmark(string bookmarkName, string text, BookmarkEmpty bookmarkEmpty)
      {
          // The test is reversed here compared with the other wrappers, but the rule is the same:
          // no queue means a direct call.
          if (m_updateDocumentThreadClass == null)
         {
              do_SetTextToBookmark(bookmarkName, text, bookmarkEmpty);
              return;
         }
         
         QueuedThreadTask t = new SetTextToBookmarkThreadTask(this, bookmarkName, text, bookmarkEmpty);
         m_updateDocumentThreadClass.AddTask(t);
      }

      /// <summary>
      /// Save the document using the current document name
      /// </summary>
      public void SaveToFile()
      {
         if (m_updateDocumentThreadClass != null)
         {
            QueuedThreadTask t = new SaveToFileThreadTask(this);
            m_updateDocumentThreadClass.AddTask(t);
            return;
         }
         do_SaveToFile();
      }

      public void do_SaveToFile()
      {
         // With no document, m_filename is not assigned, so nothing is deleted at close.
         if (WordDocument == null)
         {
            return;
         }
         // m_filename is assigned even when saveAs fails. DeleteSavedFile checks
         // that the file exists before deleting it.
         m_filename = generateFilenameFromName();
         // Saved with the default format, because this saveAs overload passes Missing.
         saveAs(m_filename);
      }

      public void SaveToFileAs(string filename)
      {
         if (m_updateDocumentThreadClass != null)
         {
            QueuedThreadTask t = new SaveToFileAsThreadTask(this, filename);
            m_updateDocumentThreadClass.AddTask(t);
            return;
         }
         do_SaveToFileAs(filename);
      }

      public void do_SaveToFileAs(string filename)
      {
         // m_filename is not changed, so a file saved this way is never deleted at close and is
         // not the one Filename or Compare see.
         saveAs(filename);
      }

      public void Compare(ReportWordDocument reportWordDocument)
      {
         if (m_updateDocumentThreadClass != null)
         {
            QueuedThreadTask t = new CompareThreadTask(this, reportWordDocument);
            m_updateDocumentThreadClass.AddTask(t);
            return;
         }
         do_Compare(reportWordDocument);
      }

      public void do_Compare(ReportWordDocument referenceReportWordDocument)
      {
         if (referenceReportWordDocument == null)
         {
            return;
         }
         // Filename is null unless the reference document went through do_SaveToFile or a compare,
         // and a null name is skipped silently in compareWithFile.
         compareWithFile(referenceReportWordDocument.Filename);
      }

      public void CompareWithFile(string filename)
      {
         if (m_updateDocumentThreadClass != null)
         {
            QueuedThreadTask t = new CompareWithFileThreadTask(this, filename);
            m_updateDocumentThreadClass.AddTask(t);
            return;
         }
         do_CompareWithFile(filename);
      }

      public void do_CompareWithFile(string filename)
      {
         if (filename == null)
         {
            return;
         }
         compareWithFile(filename);
      }

      public void AcceptAllRevisions()
      {
         if (m_updateDocumentThreadClass != null)
         {
            QueuedThreadTask t = new AcceptAllRevisionsThreadTask(this);
            m_updateDocumentThreadClass.AddTask(t);
            return;
         }
         do_AcceptAllRevisions();
      }

      public void do_AcceptAllRevisions()
      {
         if (WordDocument == null || WordDocument.Revisions == null)
         {
             return;
         }
         try
         {
             // Skips the call when there are no tracked changes; any error is shown in a message
             // box and not rethrown.
             if (WordDocument.Revisions.Count >= 1)
             {
                 WordDocument.AcceptAllRevisions();
             }
         }
         catch (Exception e)
         {
             System.Windows.Forms.MessageBox.Show(e.Message);
         }
         
      }

      public void ToggleBookmarks()
      {
         // Runs directly on the calling thread, never through the queue, and needs a loaded
         // document.
         bool showBookmarks = WordDocument.ActiveWindow.View.ShowBookmarks;
         WordDocument.ActiveWindow.View.ShowBookmarks = !showBookmarks;
      }

      public void ToggleTableGridlines()
      {
         bool showgridlines = WordDocument.ActiveWindow.View.TableGridlines;
         WordDocument.ActiveWindow.View.TableGridlines = !showgridlines;
      }

      public void ShowTableGridlines()
      {
         WordDocument.ActiveWindow.View.TableGridlines = true;
      }

      public void HideTableGridlines()
      {
         WordDocument.ActiveWindow.View.TableGridlines = false;
      }

      public void PrintSetup(bool printAfterSetup)
      {
         if (m_printerSettings == null)
         {
            m_printerSettings = new PrinterSettings();
         }

         // The dialog edits m_printerSettings itself, so settings chosen here stay for later Print
         // calls even when printing does not follow.
         PrintDialog pd = new PrintDialog();
         pd.PrinterSettings = m_printerSettings;
         pd.ShowNetwork = true;

         pd.AllowPrintToFile = false;

         if (pd.ShowDialog() == DialogResult.OK)
         {
            // Only OK together with printAfterSetup prints: revisions are accepted, then page
            // breaks inserted, then print issued, each queued or run in that order.
            if (printAfterSetup)
            {
               AcceptAllRevisions();
               InsertPageBreaks();
               Print();
            }
         }
         // The dialog is disposed whether the user pressed OK or cancelled.
         pd.Dispose();
         pd = null;
      }

      public void Print()
      {
         if (m_updateDocumentThreadClass != null)
         {
            QueuedThreadTask t = new PrintThreadTask(this);
            m_updateDocumentThreadClass.AddTask(t);
            return;
         }
         do_Print();
      }

      public void do_Print()
      {
         // Counts every document open in the Word application, not only this one.
         if (ReportWordApplication.WordApplication.Documents.Count == 0)
         {
            MessageBox.Show("There is no document to print.", "Print", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
         }
         try
         {
            // Invalid settings are thrown into the catch below so they get the same message as a
            // failed printer assignment.
            if (m_printerSettings.IsValid == false)
               throw new Exception();
            // Sets the printer for the whole Word application, not just this document.
            ReportWordApplication.WordApplication.ActivePrinter = m_printerSettings.PrinterName;
         }
         catch
         {
            string str = "Printer:\r";
            str += m_printerSettings.PrinterName;
            str += "\ris not a valid printer.";
            MessageBox.Show(str, "Print", MessageBoxButtons.OK, MessageBoxIcon.Warning);

            return;
         }

         try
         {
            object missing = System.Type.Missing;
            object FALSE = false;
            object range = WdPrintOutRange.wdPrintAllDocument;
            object Page = "";
            object outputFileName = System.Type.Missing;
            object background = System.Type.Missing;
            object appendPrinting = System.Type.Missing;
            // Copies and collation come from the settings chosen in PrintSetup; arguments passed
            // as Missing take Word's defaults.
            object copies = PrinterSettings.Copies;
            object pages = System.Type.Missing;
            object pageType = System.Type.Missing;
            object printToFile = FALSE;
            object Collate = PrinterSettings.Collate;
            object FileName = System.Type.Missing;
            object ActivePrinterMacGX = System.Type.Missing;
            object ManualDuplexPrint = missing;
            object PrintZoomColumn = missing;
            object PrintZoomRow = missing;
            object PrintZoomPaperWidth = missing;
            object PrintZoomPaperHeight = missing;

            // The first argument false turns off background printing, so the call returns only
            // after Word has handed the job over.
            WordDocument.PrintOut(ref FALSE,
                                  ref FALSE,
                                  ref range,
                                  ref Page,
                                  ref outputFileName,
                                  ref background,
                                  ref appendPrinting,
                                  ref copies,
                                  ref pages,
                                  ref pageType,
                                  ref printToFile,
                                  ref Collate,
                                  ref FileName,
                                  ref ActivePrinterMacGX,
                                  ref ManualDuplexPrint,
                                  ref PrintZoomColumn,
                                  ref PrintZoomRow,
                                  ref PrintZoomPaperWidth,
                                  ref PrintZoomPaperHeight);
         }
         catch
         {
            // After this message the method still goes on to raise Printed; only the two checks
            // above return without it.
            string str = "Unable to connect to printer:\r";
            str += m_printerSettings.PrinterName;
            MessageBox.Show(str, "Print", MessageBoxButtons.OK, MessageBoxIcon.Warning);
         }

         // Notify someone who cares that the document has just been printed
         if (Printed != null)
            Printed();
      }

      public void Export(string path, string format)
      {
         if (m_updateDocumentThreadClass == null)
         {
             do_Export(path, format);
             return;
         }
         
         QueuedThreadTask t = new ExportThreadTask(this, path, format);
         m_updateDocumentThreadClass.AddTask(t);
      }

      public void do_Export(string FileName, string format)
      {
         WdSaveFormat fileFormat = WdSaveFormat.wdFormatDocument;
         // The format is matched exactly and case-sensitively against the filter strings "*.rtf"
         // and "*.htm"; anything else, such as "*.doc" or "*.RTF", is saved as a Word document.
         switch (format)
         {
            case "*.rtf":
               fileFormat = WdSaveFormat.wdFormatRTF;
               break;
            case "*.htm":
               fileFormat = WdSaveFormat.wdFormatHTML;
               break;
         }
         // saveAs shows its own error and returns normally, so Exported is raised even when the
         // save failed; m_filename is left untouched.
         saveAs(FileName, fileFormat);

         // Notify someone who cares that the document has just been exported
         if (Exported != null)
            Exported();
      }

      public void InsertPageBreaks()
      {
         if (m_updateDocumentThreadClass == null)
         {
             do_InsertPageBreaks();
             return;
         }
         
         QueuedThreadTask t = new InsertPageBreaksThreadTask(this);
         m_updateDocumentThreadClass.AddTask(t);
      }

      /// <summary>
      /// A heading bookmark (noPB_After_xx, noPB_BeforeAndAfter_xx) must not end a page apart from
      /// the text after it: where the character after the heading falls on the next page, a page
      /// break goes in before the heading.
      /// </summary>
      public void do_InsertPageBreaks()
      {
         if (WordDocument == null)
            return;

         foreach (Bookmark bookmark in WordDocument.Bookmarks)
         {
            Range heading = bookmark.Range;
            // A bookmark is skipped if its name lacks "noPB_", if it is empty, or if nothing
            // follows it; Start 0 is skipped because Characters[Start] below would be index 0,
            // which is outside the 1-based collection.
            if (!bookmark.Name.StartsWith("noPB_") || heading.Start == 0 || heading.Start == heading.End ||
                heading.End >= WordDocument.Content.End)
               continue;

            // The page on which the heading's last character sits.
            int headingPage = (int)heading[WdInformation.wdActiveEndPageNumber];
            // Characters is 1-based while End is a 0-based offset, so End + 1 is the first
            // character after the heading; for example, Start 10 and End 20 cover offsets 10 to
            // 19, and Characters[21] is offset 20.
            int nextPage = (int)WordDocument.Content.Characters[heading.End + 1][WdInformation.wdActiveEndPageNumber];
            if (nextPage != headingPage)
               WordDocument.Content.Characters[heading.Start].InsertAfter("\f");
         }

         // Notify someone who cares that the page breaks are in
         if (PageBreaksInserted != null)
            PageBreaksInserted();
      }

      /// <summary>
      /// Put the whole content of rwdFrom, with its bookmarks, in place of this document's content
      /// </summary>
      public void do_CopyFrom(ReportWordDocument rwdFrom)
      {
         if (WordDocument == null || rwdFrom == null || rwdFrom.WordDocument == null)
            return;

         // Content is emptied first, so the formatted copy placed at the selection becomes the
         // whole document.
         WordDocument.Content.Text = "";
         WordDocument.ActiveWindow.Selection.FormattedText = rwdFrom.WordDocument.Content;
      }

      public void do_RemoveEmptyPages()
      {
         // Start from the last table
         for (int iTables = WordDocument.Tables.Count; iTables > 0; --iTables)
         {
            Table table = WordDocument.Tables[iTables];

            int lastRowWithData = 0;
            // Start from the last row
            for (int iRows = table.Rows.Count; iRows > 0; --iRows)
            {
               Row row = table.Rows[iRows];

               // check each cell in the given row
               foreach (Cell cell in row.Cells)
               {
                  // A cell's text ends with "\r\a"; Trim removes the "\r" but not "\a", so an
                  // empty cell reads as "\x0007".
                  string cellText = cell.Range.Text.Trim();

                  if (cellText != "\x0007" && cellText != "")
                  {
                     lastRowWithData = iRows;
                     break;
                  }
               }
               // The first row found from the bottom that has data ends the scan of this table.
               if (lastRowWithData != 0)
                  break;
            }

            // Cleanup all the empty rows below the one 
            // that has something and that is no the last row of the table
            if (lastRowWithData != table.Rows.Count)
               for (int iRows = table.Rows.Count; iRows > lastRowWithData; --iRows)
               {
                  Row row = table.Rows[iRows];
                  row.Delete();
               }
         }

         // Start from the last word
         for (int iWords = WordDocument.Content.Words.Count; iWords > 0; --iWords)
         {
            // The Words collection is read again on each pass because every deletion changes it;
            // the loop stops at the first word from the end that is neither empty nor "r".
            string wordText = WordDocument.Content.Words[iWords].Text.Trim();

            if (wordText != "r" && wordText != "")
            {
               break;
            }

            object unit = WdUnits.wdWord;
            object count = 1;
            try
            {
               // A failed delete is ignored, so the loop moves on to the previous word.
               WordDocument.Content.Words[iWords].Delete(ref unit, ref count);
            }
            catch
            {
            }
         }
      }

      /// <summary>
      /// Paste the memory buffer into the document at the current curor position
      /// </summary>
      public void do_Paste()
      {
         // Perform the paste opperation into the document
         try
         {
            // Pastes at the current selection on the calling thread, not through the queue.
            WordDocument.ActiveWindow.Selection.Paste();
         }
         catch (Exception e)
         {
            MessageBox.Show(e.Message, m_ProductName);
         }
      }

      public void PurgeUpdateDocumentThread()
      {
         if (m_updateDocumentThreadClass == null)
            return;

         // Drops the tasks still waiting in the queue.
         m_updateDocumentThreadClass.PurgeTaskQueue();
      }

      public void SendMail()
      {
         try
         {
            // Runs directly, and a failure is reported in a message box instead of being thrown.
            WordDocument.SendMail();
         }
         catch (Exception e)
         {
            MessageBox.Show("Failed to send Email message:\n\n" + e.Message, m_ProductName);
         }
      }

      public void SpellCheck()
      {
         try
         {
            // Every argument is Missing, so Word uses its default spelling options.
            object o_missing = System.Type.Missing;
            WordDocument.CheckSpelling(ref o_missing,
                                       ref o_missing,
                                       ref o_missing,
                                       ref o_missing,
                                       ref o_missing,
                                       ref o_missing,
                                       ref o_missing,
                                       ref o_missing,
                                       ref o_missing,
                                       ref o_missing,
                                       ref o_missing,
                                       ref o_missing);
         }
         catch (Exception e)
         {
            MessageBox.Show("Failed to 'Check Spelling':\n\n" + e.Message, m_ProductName);
         }
      }

      public void Undo(int times)
      {
         try
         {
            // times is passed to Word unchanged, as the number of actions to undo.
            object o_times = times;
            WordDocument.Undo(ref o_times);
         }
         catch (Exception e)
         {
            MessageBox.Show("Failed to 'Undo changes':\n\n" + e.Message, m_ProductName);
         }
      }

      #endregion
      #region Implementation

      private string NormalizeString(string str)
      {
         // Example: "a\rb\r\rc" becomes "a\rb\r\n\r\nc" after the second Replace, and the loop
         // then turns the lone "\r" into "\n", giving "a\nb\r\n\r\nc"; a "\r" in the last position
         // is never examined, so it stays.
         str = str.Replace("\r\x0007", "");  // Get rid of tables and endl
         str = str.Replace("\r\r", "\r\n\r\n");

         StringBuilder chrSB = new StringBuilder(str);
         for (int strChr = 0; strChr < (chrSB.Length - 1); strChr++)
         {
            if (chrSB[strChr] == '\r' && chrSB[strChr + 1] != '\n')
            {
               chrSB[strChr] = '\n';
            }
         }


         return chrSB.ToString();
      }

      public static string generateTimeBasedName()
      {
         // Each time component is appended as an unpadded number directly after the previous one,
         // so the length of the name varies.
         string filename = "WordReport_";

         filename += DateTime.Now.Year;
         filename += DateTime.Now.Month;
         filename += DateTime.Now.Day;
         filename += DateTime.Now.Hour;
         filename += DateTime.Now.Minute;
         filename += DateTime.Now.Second;
         filename += DateTime.Now.Millisecond;

         return filename;
      }

      private string generateUniqueFilename()
      {
         // The per-instance counter is added after the time so that two calls in the same
         // millisecond still give different names.
         m_uniqueFilenameCount++;

         string filename = "c:\\$Temp_";
         filename += generateTimeBasedName();
         filename += "_" + m_uniqueFilenameCount;
         filename += ".doc";

         return filename;
      }

      private string generateFilenameFromName()
      {
         // A null m_name concatenates as empty, giving "$Temp_.doc" in the temporary folder.
         string filename = Path.GetTempPath() + "$Temp_";
         filename += m_name;
         filename += ".doc";

         return filename;
      }

      private void saveAs(string filename)
      {
         // Missing as the format lets Word choose it.
         saveAs(filename, System.Reflection.Missing.Value);
      }

      /// <summary>
      /// Errors are shown with the file name and details and are not rethrown, so callers carry on
      /// as if the save had succeeded.
      /// </summary>
      private void saveAs(string filename, object FileFormat)
      {
         if (WordDocument == null)
         {
            return;
         }

         try
         {
            object vfalse = false;
            object vFilename = filename;
            object vvnull = System.Reflection.Missing.Value;
            object vLockComments = vvnull;
            object vPassword = vvnull;
            object vAddToRecentFiles = vfalse;
            object vWritePassword = vvnull;
            object vReadOnly = vfalse;
            object vEmbedTrueTypeFonts = vvnull;
            object vSaveNativePictureFormat = vfalse;
            object vSaveFormsData = vfalse;
            object vSaveAsAoce = vfalse;

            ((Word._Document)WordDocument).SaveAs2000(ref vFilename,
                                                     ref FileFormat,
                                                     ref vLockComments,
                                                     ref vPassword,
                                                     ref vAddToRecentFiles,
                                                     ref vWritePassword, 
                                                     ref vReadOnly, 
                                                     ref vEmbedTrueTypeFonts,
                                                     ref vSaveNativePictureFormat, 
                                                     ref vSaveFormsData, 
                                                     ref vSaveAsAoce);
         }
         catch (Exception e)
         {
            string s = "Can't save report document:";
            s += "\n";
            s += filename;
            s += "\n\n";
            s += "Details:\n";
            s = s + "Message: " + e.Message + "\n";
            s = s + "Source: " + e.Source + "\n";
            s = s + "Stack trace:" + "\n" + e.StackTrace;
            MessageBox.Show(s, m_ProductName);
         }
      }

      private void compareWithFile(string filename)
      {
         if (WordDocument == null)
         {
            return;
         }

         if (filename == null)
         {
            return;
         }

         try
         {
            // The Word application is hidden while the compare runs.
            this.ReportWordApplication.WordApplication.Visible = false;

            object vnull = Missing.Value;
            object vOriginalDocument = WdCompareTarget.wdCompareTargetCurrent;
            object vDetectFormatChanges = false;
            object vIgnoreAllComparisonWarnings = true;
            object vAddToRecentFiles = false;
            object vRemovePersonalInformation = false;
            object vRemoveDateAndTime = false;

            // Must save before compare
            string tmpCompareFile = string.Format("{0}.doc", Guid.NewGuid().ToString());            
            saveAs(tmpCompareFile);

            ((Word._Document)WordDocument).Compare(filename,
                                                   ref vnull,
                                                   ref vOriginalDocument,
                                                   ref vDetectFormatChanges,
                                                   ref vIgnoreAllComparisonWarnings,
                                                   ref vAddToRecentFiles,
                                                   ref vRemovePersonalInformation,
                                                   ref vRemoveDateAndTime);
            
            m_winWordControl.AttachWordDocument(WordDocumentMode.Compatibility, tmpCompareFile);
            // Word keeps the compare copy open as this document, so it is deleted as the saved
            // file when the document closes; the file saved before it is released now.
            DeleteSavedFile();
            // The next compare or close deletes this copy through DeleteSavedFile.
            m_filename = tmpCompareFile;
         }
         catch (Exception e)
         {
            string s = "Can't compare MS Word documents.";                        
            s += "\n\n";
            s += "Details:\n";
            s = s + "Message: " + e.Message + "\n";
            s = s + "Source: " + e.Source + "\n";
            s = s + "Stack trace:" + "\n" + e.StackTrace;
            MessageBox.Show(s, m_ProductName);
         }
      }

      private void DeleteSavedFile()
      {
         // m_filename is not cleared after a delete.
         if (m_filename != null)
         {
            try
            {
               if (File.Exists(m_filename))
               {
                  File.Delete(m_filename);
               }
            }
            catch (Exception e)
            {
               MessageBox.Show("Cannot delete file:\n\n" + e.Message, m_ProductName);
            }
         }
      }

      private void DeleteTemplateFile()
      {
         if (m_templateName != null)
         {
            try
            {
               if (File.Exists(m_templateName))
               {
                  File.Delete(m_templateName);
               }
            }
            catch (Exception e)
            {
               MessageBox.Show("Cannot delete file:\n\n" + e.Message, m_ProductName);
            }

            // Cleared so that a later close does not try to delete the template again.
            m_templateName = null;
         }
      }

      /// <summary>
      /// Empty; it exists only so DocumentLoaded always has a subscriber.
      /// </summary>
      private void ReportWordDocument_DocumentLoaded()
      {

      }
      #endregion
      #region Private Member Data

      /// <summary>
      /// Null means operations run directly on the caller's thread.
      /// </summary>
      private QueuedThreadClass m_updateDocumentThreadClass = null;

      /// <summary>
      /// Used as the caption of the message boxes.
      /// </summary>
      private string m_ProductName = "";

      //property data
      private string m_name = null;

      private string m_filename = null;
      /// <summary>
      /// A new PrinterSettings starts on the system default printer.
      /// </summary>
      private PrinterSettings m_printerSettings = new PrinterSettings();
      private string m_templateName = null;
      /// <summary>
      /// Only generateUniqueFilename increments this.
      /// </summary>
      private int m_uniqueFilenameCount = 0;
      private bool m_readyForShow = false;

      //other refs
      private ReportWordApplication m_reportWordApplication;
      private WinWordControl m_winWordControl;
      #endregion

      public bool IsEmpty()
      {
          // True when the control holds no document, for example before LoadFromTemplate.
          return WordDocument == null;
      }

      public void SetSaved()
      {
          // Marks the document as saved, so Word treats it as having no unsaved changes; this
          // needs a loaded document.
          WordDocument.Saved = true;
      }
   }

//##########################################################
//### Background threaded process classes

   public class CompareThreadTask : QueuedThreadTask
   {
      private ReportWordDocument m_reportWordDocument;
      private ReportWordDocument m_referenceReportWordDocument;

      public CompareThreadTask(ReportWordDocument reportWordDocument, ReportWordDocument referenceReportWordDocument)
      {
         m_reportWordDocument = reportWordDocument;
         // The reference document is kept by reference, so its Filename is read when the task
         // runs, not when it was queued.
         m_referenceReportWordDocument = referenceReportWordDocument;
      }

      public override void Execute()
      {
         // Locking on the task instance only stops the same task object from running Execute twice
         // at once; it does not order tasks with each other.
         lock (this)
         {
            m_reportWordDocument.do_Compare(m_referenceReportWordDocument);
         }
      }
   }

   public class CompareWithFileThreadTask : QueuedThreadTask
   {
      private ReportWordDocument m_reportWordDocument;
      private string m_filename;

      public CompareWithFileThreadTask(ReportWordDocument reportWordDocument, string filename)
      {
         m_reportWordDocument = reportWordDocument;
         m_filename = filename;
      }

      public override void Execute()
      {
         lock (this)
         {
            // A null file name reaches do_CompareWithFile, which returns without comparing.
            m_reportWordDocument.do_CompareWithFile(m_filename);
         }
      }
   }

   public class SaveToFileThreadTask : QueuedThreadTask
   {
       /// <summary>
       /// String literals are interned, so this "" is the same object as the s_lockObject of the
       /// other tasks set to "", and all of those tasks share one lock.
       /// </summary>
       static private string s_lockObject = "";
      ReportWordDocument m_reportWordDocument;

      public SaveToFileThreadTask(ReportWordDocument reportWordDocument)
      {
         m_reportWordDocument = reportWordDocument;
      }

      public override void Execute()
      {
         lock (s_lockObject)
         {
            m_reportWordDocument.do_SaveToFile();
         }
      }
   }

   public class SaveToFileAsThreadTask : QueuedThreadTask
   {
      ReportWordDocument m_reportWordDocument;
      string m_filename;

      public SaveToFileAsThreadTask(ReportWordDocument reportWordDocument, string filename)
      {
         m_reportWordDocument = reportWordDocument;
         m_filename = filename;
      }

      public override void Execute()
      {
         lock (this)
         {
            // Locks on this task alone, so it does not share the lock used by
            // SaveToFileThreadTask.
            m_reportWordDocument.do_SaveToFileAs(m_filename);
         }
      }
   }

   public class CustomizeDocumentControlsThreadTask : QueuedThreadTask
   {
      static private string s_lockObject = "";
      ReportWordDocument m_reportWordDocument;

      public CustomizeDocumentControlsThreadTask(ReportWordDocument reportWordDocument)
      {
         m_reportWordDocument = reportWordDocument;
      }

      public override void Execute()
      {
         lock (s_lockObject)
         {
            m_reportWordDocument.do_CustomizeDocumentControls();
         }
      }
   }

   public class CloseDocumentThreadTask : QueuedThreadTask
   {
      static private string s_lockObject = "";
      ReportWordDocument m_reportWordDocument;
      bool m_saveToFile;

      public CloseDocumentThreadTask(ReportWordDocument reportWordDocument, bool saveToFile)
      {
         m_reportWordDocument = reportWordDocument;
         m_saveToFile = saveToFile;
      }

      public override void Execute()
      {
         lock (s_lockObject)
         {
            // Runs under the shared interned lock, so it cannot overlap a load, save, customize or
            // export task on another thread.
            m_reportWordDocument.do_CloseDocument(m_saveToFile);
         }
      }
   }

   public class LoadFromTemplateThreadTask : QueuedThreadTask
   {
      static private string s_lockObject = "";
      private bool m_deleteTemplate;
      string m_templateName;
      ReportWordDocument m_reportWordDocument;

      public LoadFromTemplateThreadTask(ReportWordDocument reportWordDocument, string templateName, bool deleteTemplate)
      {
         m_reportWordDocument = reportWordDocument;
         m_templateName = templateName;
         m_deleteTemplate = deleteTemplate;
      }

      public override void Execute()
      {
         lock (s_lockObject)
         {
            // The template name and delete flag are captured when the task is created and passed
            // on unchanged.
            m_reportWordDocument.do_LoadFromTemplate(m_templateName, m_deleteTemplate);
         }
      }
   }

   public class ExportThreadTask : QueuedThreadTask
   {
      static private string s_lockObject = "";
      string m_path;
      string m_format;
      ReportWordDocument m_reportWordDocument;

      public ExportThreadTask(ReportWordDocument reportWordDocument, string path, string format)
      {
         m_reportWordDocument = reportWordDocument;
         m_path = path;
         m_format = format;
      }

      public override void Execute()
      {
         lock (s_lockObject)
         {
            // m_path is the file name given to saveAs, and m_format selects the format through
            // do_Export's switch.
            m_reportWordDocument.do_Export(m_path, m_format);
         }
      }
   }
}
