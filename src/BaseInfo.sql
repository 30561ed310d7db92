CREATE TABLE BaseInfo (
    DBType varchar(50) NOT NULL PRIMARY KEY,
    Version varchar(50) NOT NULL,
    VersionDate datetime NULL,
    LastUpdateDate datetime NULL
)
