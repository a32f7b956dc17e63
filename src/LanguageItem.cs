/*
 * Empty UI element type that derives from UIBase and adds no members of its own.
 */
using GardeVan;

public class LanguageItem : UIBase
{
}
