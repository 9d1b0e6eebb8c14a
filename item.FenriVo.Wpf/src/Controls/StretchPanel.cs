/*
 * Lays children out left to right, each spanning the full height. Widths are chosen in
 * MeasureOverride and stored in finalWidths for ArrangeOverride to use. Without proportional
 * sizing, each child gets an equal share of the available width. With it, every child is first
 * measured with no limits and then gets a share in proportion to its natural width. When the
 * available width is infinite, both modes fall back to each child's natural width.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace item.FenriVo.Wpf.Controls
{
    public class StretchPanel : Panel
    {
        /// <summary>
        /// A plain property, not a dependency property, so changing it does not invalidate layout;
        /// it takes effect on the next measure pass.
        /// </summary>
        public bool UseProportionalSizing { get; set; }
        
        /// <summary>
        /// Natural widths from the unconstrained measure, filled only in proportional mode;
        /// totalOriginalWidth is their sum.
        /// </summary>
        private Dictionary<UIElement, double> originalWidths;
        private double totalOriginalWidth;
        /// <summary>
        /// Width chosen for each child in the latest measure pass. ArrangeOverride reads it, so
        /// every arranged child needs an entry.
        /// </summary>
        private Dictionary<UIElement, double> finalWidths;
        
        public StretchPanel()
        {
            originalWidths = new Dictionary<UIElement, double>();
            finalWidths = new Dictionary<UIElement, double>();
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            Size desiredSize = new Size(0, 0);
            // Cleared first because Add throws when a key from the previous pass is still present.
            finalWidths.Clear();
            
            if (UseProportionalSizing)
            {
                MeasureOriginalWidths();
            }
     
            foreach (UIElement child in Children)
            {
                if (!UseProportionalSizing)
                {
                    CalculateUnifiedWidth(child, availableSize.Width);
                }
                else
                {
                    CalculateProportionalWidth(child, availableSize.Width);  
                }
                
                if (!finalWidths.ContainsKey(child))
                {
                    // Checks that the width calculation for the current mode added an entry for
                    // this child before it is measured.
                    throw new System.Exception("An element has not been measured correctly!");
                }
                // The child is measured at its assigned width. The panel's desired size is the sum
                // of the children's desired widths and the tallest desired height, which may
                // differ from the assigned widths.
                child.Measure(new Size(finalWidths[child], availableSize.Height));
                
                if (child.DesiredSize.Height > desiredSize.Height)
                {
                    desiredSize.Height = child.DesiredSize.Height;
                }
                desiredSize.Width += child.DesiredSize.Width;
            }

            return desiredSize;

        } 
      
        /// <summary>
        /// Measures each child with unlimited space to get its natural width. If every child
        /// reports zero the total is zero and the width is shared equally.
        /// </summary>
        private void MeasureOriginalWidths()
        {
            totalOriginalWidth = 0;
            originalWidths.Clear();

            foreach (UIElement child in Children)
            {
                double infinity = double.PositiveInfinity;
                child.Measure(new Size(infinity, infinity));
                originalWidths.Add(child, child.DesiredSize.Width);
                totalOriginalWidth += child.DesiredSize.Width;
            }   
        }
        
        private void CalculateProportionalWidth(UIElement element, double availableWidth)
        {
            if (!originalWidths.ContainsKey(element))
            {
                throw new System.Exception("Call \"MeasureOriginalWidths()\" before calculating proportional!");
            }   
                
            // Example: natural widths of 50 and 150 with 400 available give proportions 0.25 and
            // 0.75, so widths of 100 and 300. With a total of 0 and 4 children, each gets 0.25.
            double proportion = totalOriginalWidth > 0
                ? originalWidths[element] / totalOriginalWidth
                : 1.0 / this.Children.Count;
            finalWidths.Add(element, double.IsInfinity(availableWidth)
                ? originalWidths[element]
                : proportion * availableWidth);
        }
        
        private void CalculateUnifiedWidth(UIElement element, double availableWidth)
        {
            // With infinite available width every child gets its natural width.
            double width = availableWidth / this.Children.Count;
            // Example: 300 available with 3 children gives 100 each.
            if (double.IsInfinity(width))
            {
                element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                width = element.DesiredSize.Width;
            }
            finalWidths.Add(element, width);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            double xValue = 0.0;

            foreach (UIElement child in Children)
            {
                // Each child starts where the previous one ended. The widths are not scaled to
                // finalSize, so their total can be narrower or wider than the panel.
                double elementWidth = finalWidths[child];
                
                child.Arrange(
                    new Rect(xValue, 0, elementWidth, finalSize.Height)
                    );

                xValue += elementWidth;
            }

            return finalSize;
        }
    }
}
