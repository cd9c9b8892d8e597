// Stand-in for Telerik Document Processing's SpreadStreamProcessing export: writes the workbook through NPOI.
using System;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Telerik.Documents.SpreadsheetStreaming
{
    public enum SpreadDocumentFormat
    {
        Xlsx,
        Csv
    }

    public interface ICellExporter : IDisposable
    {
        /// <summary>
        /// Only strings can be written here; Telerik's ICellExporter also takes numbers, dates and
        /// booleans, and a cell format.
        /// </summary>
        void SetValue(string value);
    }

    public interface IColumnExporter : IDisposable
    {
        void SetWidthInPixels(double width);
    }

    public interface IRowExporter : IDisposable
    {
        ICellExporter CreateCellExporter();
    }

    public interface IWorksheetExporter : IDisposable
    {
        IColumnExporter CreateColumnExporter();

        IRowExporter CreateRowExporter();
    }

    public interface IWorkbookExporter : IDisposable
    {
        IWorksheetExporter CreateWorksheetExporter(string name);
    }

    public static class SpreadExporter
    {
        /// <summary>
        /// The format is ignored, so Csv also yields an xlsx workbook, unlike Telerik, which writes
        /// comma-separated text for Csv.
        /// </summary>
        public static IWorkbookExporter CreateWorkbookExporter(SpreadDocumentFormat format, Stream stream) =>
            new WorkbookExporter(stream);

        private sealed class WorkbookExporter : IWorkbookExporter
        {
            private readonly Stream m_stream;
            private readonly XSSFWorkbook m_workbook = new XSSFWorkbook();

            public WorkbookExporter(Stream stream) { m_stream = stream; }

            public IWorksheetExporter CreateWorksheetExporter(string name) => new WorksheetExporter(m_workbook.CreateSheet(name));

            public void Dispose() => m_workbook.Write(new KeepOpenStream(m_stream));
        }

        private sealed class WorksheetExporter : IWorksheetExporter
        {
            private readonly ISheet m_sheet;
            private int m_column;

            public WorksheetExporter(ISheet sheet) { m_sheet = sheet; }

            public IColumnExporter CreateColumnExporter() => new ColumnExporter(m_sheet, m_column++);

            public IRowExporter CreateRowExporter() => new RowExporter(m_sheet.CreateRow(m_sheet.PhysicalNumberOfRows));

            public void Dispose() { }
        }

        private sealed class ColumnExporter : IColumnExporter
        {
            private readonly ISheet m_sheet;
            private readonly int m_index;

            public ColumnExporter(ISheet sheet, int index) { m_sheet = sheet; m_index = index; }

            public void SetWidthInPixels(double width) => m_sheet.SetColumnWidth(m_index, (int)(width / 7 * 256));

            public void Dispose() { }
        }

        private sealed class RowExporter : IRowExporter
        {
            private readonly IRow m_row;

            public RowExporter(IRow row) { m_row = row; }

            public ICellExporter CreateCellExporter() => new CellExporter(m_row.CreateCell(Math.Max(0, (int)m_row.LastCellNum)));

            public void Dispose() { }
        }

        private sealed class CellExporter : ICellExporter
        {
            private readonly ICell m_cell;

            public CellExporter(ICell cell) { m_cell = cell; }

            public void SetValue(string value) => m_cell.SetCellValue(value);

            public void Dispose() { }
        }

        // NPOI closes the stream it writes to; the caller owns this one.
        private sealed class KeepOpenStream : Stream
        {
            private readonly Stream m_inner;
            public KeepOpenStream(Stream inner) { m_inner = inner; }
            public override bool CanRead => false;
            public override bool CanSeek => false;
            public override bool CanWrite => true;
            public override long Length => m_inner.Length;
            public override long Position { get => m_inner.Position; set => m_inner.Position = value; }
            public override void Flush() => m_inner.Flush();
            public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => m_inner.Write(buffer, offset, count);
            protected override void Dispose(bool disposing) => m_inner.Flush();
        }
    }
}
