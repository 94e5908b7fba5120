-- Tablas de seguridad de xCore: usuarios, roles, privilegios y sus enlaces.
-- Columnas y tipos segun las clases de SecurityManage (metodos *2row y tipos de Parameters.Add).
CREATE TABLE Usuario (
    idUsuario char(20) NOT NULL PRIMARY KEY,
    nombreUsuario nchar(100) NULL,
    usuarioActivo bit NOT NULL,
    password nchar(20) NULL
);
CREATE TABLE Rol (
    idRol char(20) NOT NULL,
    idCentro char(3) NOT NULL,
    rolActivo bit NOT NULL,
    descripcion text NULL,
    PRIMARY KEY (idRol, idCentro)
);
CREATE TABLE Privilegio (
    idPrivilegio bigint NOT NULL PRIMARY KEY,
    modulo char(20) NULL,
    clase char(50) NULL,
    metodoAccion char(50) NULL,
    privilegioCaduca bit NOT NULL,
    diasValidez int NOT NULL,
    descripcion text NULL
);
CREATE TABLE RolPrivilegio (
    idRol char(20) NOT NULL,
    idPrivilegio bigint NOT NULL,
    PRIMARY KEY (idRol, idPrivilegio)
);
CREATE TABLE UsuarioRol (
    idUsuario char(20) NOT NULL,
    idRol char(20) NOT NULL,
    PRIMARY KEY (idUsuario, idRol)
);
