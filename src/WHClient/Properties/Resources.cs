namespace WHClient.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Resources
	{

		private static global::System.Resources.ResourceManager _resMgr;

		private static global::System.Globalization.CultureInfo _resCulture;

		internal Resources()
		{
		}

		/// <summary>
		/// Возвращает кэшированный экземпляр класса ResourceManager, используемый этим классом.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Resources.ResourceManager ResourceManager
		{
			// Creates the ResourceManager on first use and caches it. The null check is not
			// locked, so concurrent first calls may each create one; the last assignment is kept.
			get
			{
				if ((_resMgr == null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WHClient.Properties.Resources", typeof(Resources).Assembly);
					_resMgr = temp;
				}
				return _resMgr;
			}
		}

		/// <summary>
		///   Переопределяет свойство CurrentUICulture текущего потока для всех
		///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Globalization.CultureInfo Culture
		{
			// While null, resource lookups through this class use the current thread's UI culture.
			get
			{
				return _resCulture;
			}
			set
			{
				_resCulture = value;
			}
		}
	}
}
