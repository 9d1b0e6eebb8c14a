/*
 * XAML markup extension that turns a translation key into a one-way binding to a
 * TranslatedString's Text, so the bound property updates whenever the culture changes.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace item.Translation
{
	public class TranslatedStringExtension : MarkupExtension
	{
		[ConstructorArgument("key")]
		public string Key { get; private set; }

		public TranslatedStringExtension(string key)
		{
			Key = key;
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			var target = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
			// When the target is not a dependency object, such as a shared template setter, the
			// extension returns itself instead of a binding.
			if (!(target.TargetObject is DependencyObject))
				return this;

			DependencyObject dependencyObject = (DependencyObject)target.TargetObject;

			// Walks up the logical tree to the nearest FrameworkElement; if none is found,
			// targetElement is null and the string is not stored anywhere.
			while (dependencyObject != null && !(dependencyObject is FrameworkElement))
				dependencyObject = LogicalTreeHelper.GetParent(dependencyObject);

			FrameworkElement targetElement = (FrameworkElement)dependencyObject;

			var instance = CreateRessource(targetElement);

			var binding = new Binding(nameof(instance.Text))
			{
				Source = instance,
				Mode = BindingMode.OneWay
			};
			return binding.ProvideValue(serviceProvider);
		}

		TranslatedString CreateRessource(FrameworkElement target)
		{
			var createResource = new TranslatedString(Key);
			// Storing the instance in the element's resources keeps it referenced for the
			// element's lifetime; for example, the key Menu_File is stored as
			// Menu_FileTranslatedString.
			if (target != null)
				target.Resources[$"{Key}TranslatedString"] = createResource;
			return createResource;
		}
	}
}
