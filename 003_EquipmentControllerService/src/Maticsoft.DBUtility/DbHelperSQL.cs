using System.Data.SqlClient;
using System.Data.SQLite;

namespace Maticsoft.DBUtility
{
    public enum EffentNextType
    { 
        /// <summary>
        /// 对系统无任何影响
        /// </summary>
        None,
        /// <summary>
        /// 只有当前执行的SQL语句为查询语句或存储过程的查询结果为True时才继续执行其它SQL语句
        /// </summary>
        WhenHaveContine,
        /// <summary>
        /// 只有当前执行的SQL语句为非查询语句或存储过程的查询结果为False时才继续执行其它SQL语句
        /// </summary>
        WhenNoHaveContine,
        /// <summary>
        /// 当执行此类SQL时(参数中带有它)需完成EffectRows级的操作，如SQL语句的影响记录数不为EffectRows时即
        /// 回滚事务；存储过程则需要判断ReturnValue属性，通过配置存储过程参数的IsReturnValue设为true属性来完成
        /// 判断 ，当ReturnValue=EffectRows时才继续执行其它SQL语句，否则即回滚事务。
        /// </summary>
        ExcuteEffectRows,
        /// <summary>
        /// 强制挂起事务，需用户干预
        /// </summary>
        SolicitationEvent
    }
}
