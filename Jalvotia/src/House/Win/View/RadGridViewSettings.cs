using System;
using System.IO;
using Telerik.Windows.Controls;

namespace Jalvotia.House.Win.View
{
    /// <summary>
    /// The grid's column layout, kept beside the program in the file "grid name.layout", one line a
    /// column in the grid's order: its display index and its width.
    /// </summary>
    public class RadGridViewSettings
    {
        private readonly RadGridView grid;

        public RadGridViewSettings(RadGridView grid)
        {
            this.grid = grid;
        }

        /// <summary>
        /// Applies the saved layout, if there is one.
        /// </summary>
        public void LoadState()
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, grid.Name + ".layout");
            if (!File.Exists(file)) return;
            var lines = File.ReadAllLines(file);
            for (int i = 0; i < lines.Length && i < grid.Columns.Count; i++)
            {
                var values = lines[i].Split(' ');
                grid.Columns[i].DisplayIndex = int.Parse(values[0]);
                grid.Columns[i].Width = double.Parse(values[1]);
            }
        }
    }
}
