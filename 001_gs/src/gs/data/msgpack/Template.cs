/*
 * Declares member options and serialization templates: Template writes and reads objects,
 * Template<T> adds typed versions, GenericTemplate builds one from parameter templates, and
 * TemplateBuilder matches, builds, writes and loads templates for types.
 */
namespace gs.data.msgpack {

	public enum MemberOption {
		IGNORE,
		OPTIONAL,
		NOTNULLABLE,
		DEFAULT
	}

	public interface Template {
		void writeObject(Packer pk, object v, bool required = false);
		object readObject(Unpacker u, object to, bool required = false);
	}

	public interface Template<T> : Template {
		void write(Packer p, T v, bool required = false);
		T read(Unpacker u, T to, bool required = false);
	}

	public interface GenericTemplate {
		Template build(Template[] parameters);
	}

	public interface TemplateBuilder {
		bool matchType(System.Type targetType, bool requireAttribute);
		Template buildTemplate(System.Type targetType);
		Template buildTemplate(System.Type targetClass, MemberList mlist);
		void writeTemplate(System.Type targetType, string directoryName);
		Template loadTemplate(System.Type targetType);
	}
}
