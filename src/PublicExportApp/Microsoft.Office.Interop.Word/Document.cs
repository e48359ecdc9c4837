/*
 * Declares the small part of Word's COM automation model that the export app calls. An Application
 * exposes a Documents collection, Open on that collection returns a Document, the Document can be
 * exported to PDF or XPS and closed, and Application.Quit asks Word to exit. Each interface is
 * matched to Word's by its GUID. The IDispatch interfaces are called late-bound through the DispId
 * on each member, so those numbers, not member order, select what Word runs. The enums carry the
 * integer codes passed to Word for export options, so their values must stay as declared.
 */
namespace Microsoft.Office.Interop.Word {
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Collections;
    
    
    /// <summary>
    /// The collection of documents reached through Application.Documents; implementing IEnumerable
    /// lets callers walk it with foreach.
    /// </summary>
    [ComImport]
    [DefaultMemberAttribute("Item")]
    [TypeIdentifierAttribute()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
    [GuidAttribute("0002096C-0000-0000-C000-000000000046")]
    public interface Documents : IEnumerable {
        
        /// <summary>
        /// Every argument is a ref object marshalled as a VARIANT, and only FileName is required.
        /// C# lets COM callers leave out the optional ones, which are then sent as missing values
        /// so Word uses its own defaults. Booleans such as ReadOnly or Visible must be boxed first,
        /// for example object ro = true.
        /// </summary>
        [DispIdAttribute(19)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Document Open([In] [MarshalAs(UnmanagedType.Struct)] ref object FileName, 
                      [In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object ConfirmConversions, 
                      [In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object ReadOnly, 
                      [In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object AddToRecentFiles, 
                      [In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object PasswordDocument, 
                      [In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object PasswordTemplate, 
                      [In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object Revert, 
                      [In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object WritePasswordDocument, 
                      [In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object WritePasswordTemplate, 
                      [In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object Format, 
                      [In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object Encoding, 
                      [In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object Visible, 
                      [In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object OpenAndRepair, 
                      [In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object DocumentDirection, 
                      [In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object NoEncodingDialog, 
                      [In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object XMLTransform);
    }
    
    /// <summary>
    /// Bookmark choice for the CreateBookmarks argument of ExportAsFixedFormat; the integer value
    /// is what Word receives.
    /// </summary>
    [TypeIdentifierAttribute("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdExportCreateBookmarks")]
    public enum WdExportCreateBookmarks {
        
        wdExportCreateNoBookmarks = 0,
        
        wdExportCreateHeadingBookmarks = 1,
        
        wdExportCreateWordBookmarks = 2,
    }
    
    /// <summary>
    /// Output type for ExportAsFixedFormat; changing 17 or 18 would send Word a different code.
    /// </summary>
    [TypeIdentifierAttribute("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdExportFormat")]
    public enum WdExportFormat {
        
        wdExportFormatPDF = 17,
        
        wdExportFormatXPS = 18,
    }
    
    /// <summary>
    /// Selects whether the export carries markup; it is passed to Word as its integer value.
    /// </summary>
    [TypeIdentifierAttribute("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdExportItem")]
    public enum WdExportItem {
        
        wdExportDocumentContent = 0,
        
        wdExportDocumentWithMarkup = 7,
    }
    
    /// <summary>
    /// Value for the OptimizeFor argument, where print is the default when the argument is left
    /// out.
    /// </summary>
    [TypeIdentifierAttribute("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdExportOptimizeFor")]
    public enum WdExportOptimizeFor {
        
        wdExportOptimizeForPrint = 0,
        
        wdExportOptimizeForOnScreen = 1,
    }
    
    /// <summary>
    /// Value for the Range argument of ExportAsFixedFormat; From and To are its companion
    /// arguments.
    /// </summary>
    [TypeIdentifierAttribute("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdExportRange")]
    public enum WdExportRange {
        
        wdExportAllDocument = 0,
        
        wdExportSelection = 1,
        
        wdExportCurrentPage = 2,
        
        wdExportFromTo = 3,
    }
    
    /// <summary>
    /// Dispatch interface behind Document; its default member is Name, and its members are invoked
    /// through their DispIds.
    /// </summary>
    [ComImport]
    [DefaultMemberAttribute("Name")]
    [TypeIdentifierAttribute()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
    [GuidAttribute("0002096B-0000-0000-C000-000000000046")]
    public interface _Document {
        
        /// <summary>
        /// Closes this document in Word, using the same optional ref object pattern as Open; the
        /// Document should not be used afterwards.
        /// </summary>
        [DispIdAttribute(1105)]
        void Close([In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object SaveChanges, 
                    [In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object OriginalFormat, 
                    [In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object RouteDocument);
        
        /// <summary>
        /// Unlike Open, most arguments here are typed values with DefaultParameterValue defaults. A
        /// call that names only OutputFileName and ExportFormat therefore sends print optimization,
        /// the whole document, From and To of 1, content without markup, and no bookmarks.
        /// OutputFileName is passed as a BSTR, and only FixedFormatExtClassPtr keeps the ref object
        /// form.
        /// </summary>
        [DispIdAttribute(552)]
        void ExportAsFixedFormat([In] [MarshalAs(UnmanagedType.BStr)] string OutputFileName, 
                                 [In] WdExportFormat ExportFormat, 
                                 [In, Optional, DefaultParameterValue(false)] bool OpenAfterExport, 
                                 [In, Optional, DefaultParameterValue(WdExportOptimizeFor.wdExportOptimizeForPrint)] WdExportOptimizeFor OptimizeFor, 
                                 [In, Optional, DefaultParameterValue(WdExportRange.wdExportAllDocument)] WdExportRange Range, 
                                 [In, Optional, DefaultParameterValue(1)] int From, 
                                 [In, Optional, DefaultParameterValue(1)] int To, 
                                 [In, Optional, DefaultParameterValue(WdExportItem.wdExportDocumentContent)] WdExportItem Item, 
                                 [In, Optional, DefaultParameterValue(false)] bool IncludeDocProps, 
                                 [In, Optional, DefaultParameterValue(true)] bool KeepIRM, 
                                 [In, Optional, DefaultParameterValue(WdExportCreateBookmarks.wdExportCreateNoBookmarks)] WdExportCreateBookmarks CreateBookmarks, 
                                 [In, Optional, DefaultParameterValue(true)] bool DocStructureTags, 
                                 [In, Optional, DefaultParameterValue(true)] bool BitmapMissingFonts, 
                                 [In, Optional, DefaultParameterValue(false)] bool UseISO19005_1, 
                                 [In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object FixedFormatExtClassPtr);
    }
    
    /// <summary>
    /// Shares its GUID with _Document and adds no members, so everything callable on a Document
    /// comes from _Document.
    /// </summary>
    [ComImport]
    [DefaultMemberAttribute("Name")]
    [TypeIdentifierAttribute()]
    [GuidAttribute("0002096B-0000-0000-C000-000000000046")]
    public interface Document : _Document {
    }
    
    /// <summary>
    /// Dispatch interface for the Word application object, holding the two members the app calls.
    /// </summary>
    [ComImport]
    [DefaultMemberAttribute("Name")]
    [TypeIdentifierAttribute()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
    [GuidAttribute("00020970-0000-0000-C000-000000000046")]
    public interface _Application {
        
        /// <summary>
        /// Each read goes to Word through DispId 6 and returns the Documents collection.
        /// </summary>
        [DispIdAttribute(6)]
        Documents Documents { [return: MarshalAs(UnmanagedType.Interface)] get; }
        
        /// <summary>
        /// Takes the same three optional ref object arguments as Document.Close.
        /// </summary>
        [DispIdAttribute(1105)]
        void Quit([In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object SaveChanges, 
                  [In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object OriginalFormat, 
                  [In, Optional] [MarshalAs(UnmanagedType.Struct)] ref object RouteDocument);
    }
    
    /// <summary>
    /// The CoClass attribute lets C# code write new Application() to create ApplicationClass and
    /// get back this interface; all of its members come from _Application.
    /// </summary>
    [ComImport]
    [TypeIdentifierAttribute()]
    [GuidAttribute("00020970-0000-0000-C000-000000000046")]
    [CoClass(typeof(ApplicationClass))]
    public interface Application : _Application {
    }
}
