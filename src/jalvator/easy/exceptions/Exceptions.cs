// 例外クラス用の名前空間（using だけが参照する）
namespace jalvator.easy.exceptions
{
}
