/*
 * Builds a temporary snapshot file through DataStore and returns its path for the viewer to open.
 * The file holds header strings and a time, then a blind flag, and the signed fields only when
 * that flag is false. After those come the grid counts, then a name, alignment and width for each
 * column, the rows with their indexes, and the capstone rows with their lengths. Passing another
 * store type gives a file that the viewer rejects.
 */
using System;
using System.IO;
using BririLor;

namespace SnapView.Tests
{
    /// <summary>
    /// Writes snapshot files with DataStore's own calls, in the layout that OpenSnap reads, under
    /// the viewer's key material.
    /// </summary>
    static class Snapshots
    {
        public static readonly DateTime Taken = new DateTime(2024, 3, 5, 14, 30, 15, DateTimeKind.Local);
        public static readonly string[] Headers = { "Item", "Count", "Price" };
        public static readonly byte[] Aligns = { (byte)Constants.TextAlign.Left, (byte)Constants.TextAlign.Center, (byte)Constants.TextAlign.Right };
        public static readonly int[] Widths = { 120, 60, 90 };
        /// <summary>
        /// Cells within a row are split by U+0001; the tab in the second row is cell text, not a
        /// separator.
        /// </summary>
        public static readonly string[] Rows = { "Apple\u00017\u00011.50", "Pear\u00013\u0001left\tright" };
        public static readonly string[] Capstones = { "Total\u000110\u00016.00" };

        public static string NewPath()
        {
            // A new GUID for each call keeps files from different tests apart.
            return Path.Combine(Path.GetTempPath(), "snap-" + Guid.NewGuid().ToString("N") + ".snp");
        }

        public static string Write(bool blind)
        {
            return Write(blind, DataStore.StorageType.SnapShot);
        }

        public static string Write(bool blind, DataStore.StorageType type)
        {
            AppSettings settings = new AppSettings();
            string path = NewPath();
            DataStore ds = new DataStore(path, type);
            ds.SetVec(settings.PNBK, settings.PNCK, true);
            ds.Create(true);
            ds.WriteEString("Spring count");
            ds.WriteEString("Shelf A");
            ds.WriteDateTime(Taken);
            ds.WriteBool(blind);
            if (!blind)
            {
                ds.WriteEString("Warehouse");
                ds.WriteShort(12);
                ds.WriteDecimal(345.67M);
                ds.WriteEString("Asset 9");
                ds.WriteEString("Store");
                ds.WriteEString("SEQ-4");
                ds.WriteShort(2);
                ds.WriteShort(5);
                ds.WriteEString("20240305abc");
            }
            // The row count is written twice; the viewer's rows status shows this value, 2, while
            // the grid gets three rows once the capstone is added.
            ds.WriteInteger(Rows.Length);
            ds.WriteInteger(Rows.Length);
            ds.WriteInteger(Capstones.Length);
            ds.WriteInteger(Headers.Length);
            // 40 is the row header width that OpenSnapTests expects the grid to take.
            ds.WriteInteger(40);
            for (int c = 0; c < Headers.Length; c++)
            {
                ds.WriteEString(Headers[c]);
                ds.WriteByte(Aligns[c]);
                ds.WriteInteger(Widths[c]);
            }
            for (int r = 0; r < Rows.Length; r++)
            {
                ds.WriteInteger(r);
                ds.WriteEString(Rows[r]);
            }
            foreach (string cap in Capstones)
            {
                ds.WriteInteger(cap.Length);
                ds.WriteEString(cap);
            }
            ds.Close();
            return path;
        }
    }
}
