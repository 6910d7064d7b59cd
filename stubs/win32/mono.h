/* The few functions of Mono's embedding interface that the stand-ins call; the mono program
   that loads this library provides them. */
void *mono_get_corlib(void);
void *mono_domain_get(void);
void *mono_class_from_name(void *image, const char *name_space, const char *name);
void *mono_method_desc_new(const char *name, int include_namespace);
void *mono_method_desc_search_in_class(void *desc, void *klass);
void mono_method_desc_free(void *desc);
void *mono_string_new(void *domain, const char *text);
void *mono_runtime_invoke(void *method, void *obj, void **params, void **exc);
void *mono_object_unbox(void *obj);
