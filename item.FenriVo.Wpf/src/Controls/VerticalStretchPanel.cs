/*
 * Stacks children top to bottom, each spanning the full width, mirroring StretchPanel on the
 * vertical axis. Heights are worked out in MeasureOverride, kept in finalHeights and read back by
 * ArrangeOverride. Equal mode splits the available height evenly; proportional mode measures each
 * child with no limits and splits by natural height. When the available height is positive
 * infinity, both modes use each child's natural height.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace item.FenriVo.Wpf.Controls
{
    public class VerticalStretchPanel : Panel
    {
        /// <summary>
        /// Not a dependency property, so setting it does not trigger a new layout by itself.
        /// </summary>
        public bool UseProportionalSizing { get; set; }
        
        /// <summary>
        /// Filled by MeasureOriginalHeights only when UseProportionalSizing is set;
        /// totalOriginalHeights is the sum of its values.
        /// </summary>
        private Dictionary<UIElement, double> originalHeights;
        private double totalOriginalHeights;
        /// <summary>
        /// Height for each child from the last measure pass. It is cleared at the start of every
        /// pass, because Dictionary.Add rejects keys that are already present.
        /// </summary>
        private Dictionary<UIElement, double> finalHeights;
        
        public VerticalStretchPanel()
        {
            originalHeights = new Dictionary<UIElement, double>();
            finalHeights = new Dictionary<UIElement, double>();
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            Size desiredSize = new Size(0, 0);
            finalHeights.Clear();
            
            if (UseProportionalSizing)
            {
                MeasureOriginalHeights();
            }
     
            foreach (UIElement child in Children)
            {
                if (!UseProportionalSizing)
                {
                    CalculateUnifiedHeight(child, availableSize.Height);
                }
                else
                {
                    CalculateProportionalHeight(child, availableSize.Height);  
                }
                
                if (!finalHeights.ContainsKey(child))
                {
                    // The branch for the current mode must have added this child's height before
                    // the child can be measured.
                    throw new System.Exception("An element has not been measured correctly!");
                }
                // The child is measured at its assigned height. The desired width is that of the
                // widest child, and the desired height is the sum of the children's desired
                // heights.
                child.Measure(new Size(availableSize.Width, finalHeights[child]));
                
                if (child.DesiredSize.Width > desiredSize.Width)
                {
                    desiredSize.Width = child.DesiredSize.Width;
                }
                desiredSize.Height += child.DesiredSize.Height;
            }

            return desiredSize;

        } 
      
        /// <summary>
        /// Measures each child with unlimited space; a zero total falls back to equal proportions.
        /// </summary>
        private void MeasureOriginalHeights()
        {
            totalOriginalHeights = 0;
            originalHeights.Clear();

            foreach (UIElement child in Children)
            {
                double infinity = double.PositiveInfinity;
                child.Measure(new Size(infinity, infinity));
                originalHeights.Add(child, child.DesiredSize.Height);
                totalOriginalHeights += child.DesiredSize.Height;
            }   
        }
        
        private void CalculateProportionalHeight(UIElement element, double availableHeight)
        {
            // Entries exist only after MeasureOriginalHeights has run in this pass for the current
            // children.
            if (!originalHeights.ContainsKey(element))
            {
                throw new System.Exception("Call \"MeasureOriginalWidths()\" before calculating proportional!");
            }   
                
            // Example: natural heights of 20 and 60 with 200 available give 0.25 and 0.75, so 50
            // and 150. A zero total with 5 children gives each child 0.2.
            double proportion = totalOriginalHeights > 0
                ? originalHeights[element] / totalOriginalHeights
                : 1.0 / this.Children.Count;
            finalHeights.Add(element, double.IsPositiveInfinity(availableHeight)
                ? originalHeights[element]
                : proportion * availableHeight);
        }
        
        private void CalculateUnifiedHeight(UIElement element, double availableHeight)
        {
            // An infinite available height gives every child its natural height.
            if (double.IsPositiveInfinity(availableHeight))
            {
                element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                finalHeights.Add(element, element.DesiredSize.Height);
                return;
            }
            // Example: 300 available with 4 children gives 75 each. Children is never empty here,
            // since this is only called from the loop over them.
            finalHeights.Add(element, availableHeight / this.Children.Count);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            double yValue = 0.0;

            foreach (UIElement child in Children)
            {
                // Rows follow one another from y = 0. Heights come straight from the measure pass,
                // so their total need not match finalSize.Height.
                double elementHeight = finalHeights[child];
                
                child.Arrange(
                    new Rect(0, yValue, finalSize.Width, elementHeight)
                    );

                yValue += elementHeight;
            }

            return finalSize;
        }
    }
}
